using System.Linq;
using UnityEngine;
using Xunit;

public class TexterTests
{
    static Texter Scene() { return BeaverScene.MainCamera.GetComponent<Texter>(); }

    static MeshFilter[] Letters(GameObject caption)
    {
        return caption.GetComponentsInChildren(typeof(MeshFilter)).Cast<MeshFilter>().Where(m => m.gameObject.name == "LetterPre(Clone)").ToArray();
    }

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

    // The reset at load captions "dam beavers"; a hit caption such as BallSpin's "BEES" is made,
    // spelled, plays its move, fades after its pause and is removed.
    [Fact]
    public void CaptionIsMadeSpelledFadedAndRemoved()
    {
        Game.Start();
        Assert.Equal("dambeavers", string.Concat(Letters(Texter.exclamation[0]).Select(m => m.mesh.name)));

        Texter.screenFade = 0.1f;
        Scene().Caption(new Vector3(0, -8, 43), "BEES", new Vector3(0, 3, 0), new Color(1f, 0.98f, 0.69f, 1f), 0.04f, "bounce");
        var caption = Texter.exclamation[0];
        Assert.Equal(BeaverScene.MainCamera.transform, caption.transform.parent);
        Assert.True(Vector3.Distance(new Vector3(0, -5, 43), caption.transform.position) < 0.001f);
        Assert.Equal("BEES", ((TextMesh)caption.GetComponentInChildren(typeof(TextMesh))).text);
        Assert.True(((Animation)caption.GetComponent(typeof(Animation))).IsPlaying("bounce"));
        var letters = Letters(caption);
        Assert.Equal("BEES", string.Concat(letters.Select(m => m.mesh.name)));
        Assert.Equal("dam beavers", ((TextMesh)Texter.exclamation[1].GetComponentInChildren(typeof(TextMesh))).text);

        Game.Frames(5);
        float alpha = letters[0].renderer.material.color.a;
        Assert.True(alpha > 0 && alpha < 1, "fading, alpha " + alpha);
        Game.Frames(5);
        Assert.False(caption);
        Assert.True(Texter.exclamation[1]);
        Assert.Empty(EngineHost.errors);
    }

    // Spawn3DText lays the letters out under the caption, capitals one unit apart, small
    // letters and marks half a unit, "^" starting the next line one unit lower, tinted by the colour.
    [Fact]
    public void TwoLineCaptionLaysOutItsLetters()
    {
        Game.Start();
        var colour = new Color(1, 0.588f, 0.313f, 1);
        Scene().Caption(new Vector3(40, -7.5f, 35), "the^SMITH's", Vector3.zero, colour, 0, "still");
        var letters = Letters(Texter.exclamation[0]);
        Assert.Equal("theSMITH's", string.Concat(letters.Select(m => m.mesh.name)));
        Assert.Equal(new[] { V(0, 0), V(-0.5f, 0), V(-1, 0), V(0, -1), V(-1, -1), V(-2, -1), V(-3, -1), V(-4, -1), V(-5, -1), V(-5.5f, -1) },
            letters.Select(m => m.transform.localPosition).ToArray());
        Assert.All(letters, m => Assert.Equal(colour, m.renderer.material.color));
    }

    static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }

    // Reset at load: the name plate fades in, the signature cannon fires a small bomb flagged as a
    // signature shot, the bomb counts as live until it splats on the plate and shows SplatPlane.
    [Fact]
    public void SignatureFadesInAndIsShotAtByItsCannon()
    {
        Game.Start();
        var plate = Texter.signature;
        var cannon = GameObject.Find("SigCannonPre(Clone)");
        Assert.True(cannon);
        Assert.True(plate.renderer.material.color.a < 0.1f);
        Game.Frames(50);
        Assert.Equal(1, BeaverControl.liveBombs);
        var ball = Object.FindObjectsOfType(typeof(BallSpin)).Cast<BallSpin>().Single(b => b.signature);
        Assert.Equal(new Vector3(0.75f, 0.75f, 0.75f), ball.transform.localScale);
        Assert.True(plate.renderer.material.color.a >= 0.99f);
        var splat = GameObject.Find("SplatPlane");
        Vector3 last = ball.transform.position;
        for (int i = 0; i < 150 && ball; i++) { last = ball.transform.position; Game.Frames(1); }
        Assert.False(ball);
        Assert.True(GameObject.Find("SplatPre(Clone)").audio.isPlaying);
        Assert.True(Vector3.Distance(last, plate.transform.position) < 3, "ball ended at " + last);
        Assert.Equal(0, BeaverControl.liveBombs);
        Assert.True(splat.renderer.enabled);
        Assert.True(plate);
        Assert.False(cannon);
        Assert.Empty(EngineHost.errors);
    }

    // "choose a family" takes slot 1 with its spotlight on layer 18 and is cleared by picking a
    // family; a GUI caption hangs under LogCam with the caption texture drawn until ClearGUIText.
    [Fact]
    public void CaptionSlotsAndClearing()
    {
        Game.Start();
        Game.Click("Button", "1Player ");
        var choose = Texter.exclamation[1];
        Assert.Equal("chooseafamily", string.Concat(Letters(choose).Select(m => m.mesh.name)));
        Assert.Equal(1 << 18, ((Light)choose.transform.Find("TextMeshBounce/Spotlight").GetComponent(typeof(Light))).cullingMask);
        var family1 = GUIHost.Find("Button", "Family1");
        Game.ClickAt(family1.rect.x + 10, family1.rect.y + 10);
        Assert.False(choose);
        Assert.True(Texter.exclamation[0]);

        Texter.guiCaption = true;
        Scene().Caption(new Vector3(50, -6.7f, 36.6f), "Smith", new Vector3(0, 0, -3.5f), new Color(1, 0.8f, 0.4f), 0, "still");
        var name = Texter.exclamation[0];
        Assert.Equal(GameObject.Find("LogCam").transform, name.transform.parent);
        // LogCam films the caption into the caption texture while it is shown.
        var logCam = GameObject.Find("LogCam").camera;
        Assert.True(logCam.enabled);
        Assert.Same(Scene().wstexture, logCam.targetTexture);
        Game.Frames(1);
        Assert.NotNull(Game.Control("Texture", "CaptionTexture"));
        Scene().ClearGUIText();
        Game.Frames(1);
        Assert.False(name);
        Assert.False(logCam.enabled);
        Assert.False(Texter.guiCaption);
        Assert.Null(Game.Control("Texture", "CaptionTexture"));
        Assert.Empty(EngineHost.errors);
    }
}
