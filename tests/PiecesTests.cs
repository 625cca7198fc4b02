using System;
using System.Linq;
using SolitaireHost;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PiecesTests : SceneTest
{
    readonly ITestOutputHelper o;
    public PiecesTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        KnownPlayer();
        Start();
        o.WriteLine(Run("show"));
        string s = Run("gui AUTOPLAY");
        o.WriteLine(s);
        for (int i = 0; i < 10; i++) { s = Run("wait 5"); o.WriteLine(S.Game.getCurState() + " " + Anchor(0).getCardCount()+ " " + Anchor(1).getCardCount()); }
        o.WriteLine(s);
        o.WriteLine(string.Join("\n", Driver.Errors));
    }
}
