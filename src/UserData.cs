/*
 * Wraps one DemoData, created in the constructor so it is never null.
 */
using System;
using UnityEngine;

[Serializable]
public class UserData
{
    public DemoData _iUser;

    public UserData()
    {
        _iUser = new DemoData();
    }
}
