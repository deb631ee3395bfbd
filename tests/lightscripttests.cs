using System.Reflection;
using UnityEngine;
using Xunit;

// The pool is static and the scene global: tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of lightscript and data, each on a scene built as the example builds it.
/// </summary>
public class lightscripttests
{
    static float pool()
    {
        return (float)typeof(data).GetField("energy", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    [Fact]
    public void grant_gives_50_alpha_and_120_beta_from_the_pool_every_quarter_second()
    {
        Host.buildscene();
        lightscript cell = Host.addcell(new Vector3(0, 10, 0));
        cell.readperframe = 0.001f; // no genome read in these frames
        while (Time.time < 0.25f) { Engine.PlayFrame(); }
        Assert.Equal(50f, cell.mcell.alpa);
        Assert.Equal(120f, cell.mcell.beta);
        Assert.Equal(500000f - 750f, pool());
    }
}
