using System.Collections.Generic;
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

    static string describe(List<lightscript.gene> genes)
    {
        return string.Join(" ", genes.ConvertAll(g => string.Join(" ", g.genfetures)));
    }

    static List<lightscript.gene> genes(lightscript.cell1 c)
    {
        return ((lightscript.Dna)typeof(lightscript.cell1).GetField("mydna", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c)).genes;
    }

    [Fact]
    public void spawn_gives_a_cell_in_the_box_its_model_and_removes_one_outside()
    {
        Host.buildscene();
        lightscript inside = Host.addcell(new Vector3(0, 10, 0));
        inside.readperframe = 0.001f;
        Host.addcell(new Vector3(25, 10, 0));
        Engine.PlayFrame();
        Assert.Equal(new[] { inside }, Object.FindObjectsOfType<lightscript>());
        Assert.Equal(0.2f, inside.mcell.energy);
        Assert.Equal("0 0.1 2 0.1", describe(genes(inside.mcell)));
        // The removed cell's 0.2 went back to the pool.
        Assert.Equal(500000.2f, pool(), 0.05f);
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
