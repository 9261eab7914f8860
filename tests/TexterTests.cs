using UnityEngine;
using Xunit;

public class TexterTests
{
    [Fact]
    public void HueRoundTripsThroughHsv()
    {
        var texter = new GameObject("t").AddComponent<Texter>();
        var hsv = texter.RGB2HSV(new Color(1, 0, 0, 1), Vector3.zero);
        Assert.Equal(new Vector3(0, 100, 100), hsv);
        var back = texter.HSV2RGB(new Color(0, 0, 0, 0.5f), texter.RGB2HSV(new Color(0.2f, 0.6f, 0.4f, 1), Vector3.zero));
        Assert.Equal(0.2f, back.r, 3);
        Assert.Equal(0.6f, back.g, 3);
        Assert.Equal(0.4f, back.b, 3);
        Assert.Equal(0.5f, back.a);
    }
}
