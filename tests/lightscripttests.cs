/*
 * Tests lightscript and data on scenes built through Host. Each fact rebuilds the scene, places
 * cells with chosen models or gene values, and either plays frames or reads single genes directly.
 * It then checks cell fields, bodies and the pool. Private state is read by reflection: data's
 * static energy field serves as the pool, and mydna gives a cell1's genes.
 */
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
        // If the field is renamed, GetField returns null and the GetValue call throws.
        return (float)typeof(data).GetField("energy", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    static string describe(List<lightscript.gene> genes)
    {
        // Flattens the genes, e.g. {0, 0.1} and {2, 0.1} give "0 0.1 2 0.1".
        return string.Join(" ", genes.ConvertAll(g => string.Join(" ", g.genfetures)));
    }

    static List<lightscript.gene> genes(lightscript.cell1 c)
    {
        return ((lightscript.Dna)typeof(lightscript.cell1).GetField("mydna", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c)).genes;
    }

    // A cell with the given model, that reads its genome only when a test asks.
    static lightscript cell(float x, float y, float z, lightscript.cell1 model)
    {
        lightscript l = Host.addcell(new Vector3(x, y, z));
        l.readperframe = 0.001f;
        l.mcell = model;
        return l;
    }

    static lightscript.gene gene(float type, float amount)
    {
        // Reading such a gene directly runs one feature type with one amount.
        return new lightscript.gene { genfetures = new[] { type, amount } };
    }

    [Fact]
    public void spawn_gives_a_cell_in_the_box_its_model_and_removes_one_outside()
    {
        Host.buildscene();
        lightscript inside = Host.addcell(new Vector3(0, 10, 0));
        inside.readperframe = 0.001f;
        // x = 25 lies past the wall at x = 20.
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
        // Frames add 0.02 each, so this runs 13 frames and ends at 0.26.
        while (Time.time < 0.25f) { Engine.PlayFrame(); }
        Assert.Equal(50f, cell.mcell.alpa);
        Assert.Equal(120f, cell.mcell.beta);
        Assert.Equal(500000f - 750f, pool());
    }

    [Fact]
    public void feeding_burns_alpha_below_25_and_beta_above_and_a_failed_feed_costs()
    {
        Host.buildscene();
        lightscript below = cell(0, 10, 0, new lightscript.cell1 { alpa = 1, energy = 1 });
        lightscript above = cell(0, 40, 0, new lightscript.cell1 { beta = 1, energy = 1 });
        // The amount's sign does not change the result: −0.2 still burns 0.2 alpha, and energy
        // gains 0.55.
        gene(0, -0.2f).read(below.gameObject, below.mcell);
        Assert.Equal(0.8f, below.mcell.alpa, 1e-4f);
        Assert.Equal(1.55f, below.mcell.energy, 1e-4f);
        // Burning 0.2 beta gains 0.95 energy.
        gene(1, 0.2f).read(above.gameObject, above.mcell);
        Assert.Equal(0.8f, above.mcell.beta, 1e-4f);
        Assert.Equal(1.95f, above.mcell.energy, 1e-4f);
        // Alpha can't be fed above y = 25: 0.01, or all the cell has when it holds less.
        gene(0, 0.2f).read(above.gameObject, above.mcell);
        // The failed feed cost 0.01: 1.95 − 0.01.
        Assert.Equal(1.94f, above.mcell.energy, 1e-4f);
        above.mcell.energy = 0.005f;
        // With only 0.005 held, the failed feed takes it all.
        gene(1, 5f).read(above.gameObject, above.mcell);
        Assert.Equal(0f, above.mcell.energy);
    }

    [Fact]
    public void division_makes_a_child_in_place_with_the_asked_energy_and_its_own_grant()
    {
        Host.buildscene();
        lightscript parent = Host.addcell(new Vector3(0, 40, 0));
        // Rate 0 keeps the child's genome equal to the parent's.
        parent.rateofmutats = 0;
        parent.mcell = new lightscript.cell1 { energy = 0.2f };
        genes(parent.mcell)[1].genfetures[1] = 0.15f; // divide, asking 0.15
        lightscript[] cells = { parent };
        // Stops as soon as a second cell exists, or after 20 frames.
        for (int f = 0; f < 20 && cells.Length == 1; f++)
        {
            Engine.PlayFrame();
            cells = Object.FindObjectsOfType<lightscript>();
        }
        // One child, which did not divide in the frame it was born.
        Assert.Equal(2, cells.Length);
        // The child comes second because new objects are appended to the scene, which
        // FindObjectsOfType follows in order.
        lightscript child = cells[1];
        Assert.Equal(parent.transform.position, child.transform.position);
        Assert.Equal(3.5f, child.transform.localScale.x);
        Assert.Equal(describe(genes(parent.mcell)), describe(genes(child.mcell)));
        Assert.Equal(50f, child.mcell.alpa);
        Assert.Equal(120f, child.mcell.beta);
        // Above y = 25 each first read's feed fails (0.01); the parent paid the child's 0.15.
        Assert.Equal(0.14f, child.mcell.energy, 1e-4f);
        // Worked: parent 0.2 − 0.15 − 0.01 = 0.04; child 0.15 − 0.01 = 0.14.
        Assert.Equal(0.04f, parent.mcell.energy, 1e-4f);
    }

    [Fact]
    public void body_genes_move_grow_and_build_the_wall_and_pay_the_pool()
    {
        Host.buildscene();
        lightscript l = cell(0, 10, 0, new lightscript.cell1 { energy = 10 });
        // One frame runs the cell's Start before the genes are read directly.
        Engine.PlayFrame();
        GameObject g = l.gameObject;
        float before = pool();
        gene(3, 0.1f).read(g, l.mcell);
        gene(4, -0.1f).read(g, l.mcell);
        gene(5, 0.1f).read(g, l.mcell);
        Vector3 v = g.GetComponent<Rigidbody>().velocity;
        // Each of genes 3, 4 and 5 sets one velocity axis; an amount of 0.1 gives 4.4721 with the
        // amount's sign.
        Assert.Equal(4.4721f, v.x, 1e-3f);
        Assert.Equal(-4.4721f, v.y, 1e-3f);
        Assert.Equal(4.4721f, v.z, 1e-3f);
        gene(6, 0.5f).read(g, l.mcell);
        Assert.Equal(2.5f, g.GetComponent<Rigidbody>().mass);
        // Scale grew from 3 to 5.5.
        Assert.Equal(5.5f, g.transform.localScale.x);
        Color c = g.GetComponent<MeshRenderer>().material.color;
        // Each channel is a value out of 255.
        Assert.Equal(new[] { 213.75f / 255, 63.75f / 255, 191.25f / 255 }, new[] { c.r, c.g, c.b });
        gene(7, 2f).read(g, l.mcell);
        Assert.Equal(2f, l.mcell.wall);
        // 10 − 7.2 = 2.8 went to the wall and the body genes.
        Assert.Equal(7.2f, l.mcell.energy, 1e-4f);
        // Less energy than asked: what it has above 0.03, else 0.01.
        l.mcell.energy = 0.05f;
        gene(7, 1f).read(g, l.mcell);
        Assert.Equal(2.05f, l.mcell.wall, 1e-4f);
        Assert.Equal(0f, l.mcell.energy);
        l.mcell.energy = 0.02f;
        gene(5, 1f).read(g, l.mcell);
        Assert.Equal(0.01f, l.mcell.energy, 1e-4f);
        // The failed gene 5 left velocity z unchanged.
        Assert.Equal(v.z, g.GetComponent<Rigidbody>().velocity.z);
        // Worked: 2.8 + 0.05 + 0.01 = 2.86 went back to the pool.
        Assert.Equal(before + 2.86f, pool(), 0.15f);
    }

    [Fact]
    public void mutation_changes_a_genome_only_with_its_rate()
    {
        Host.buildscene();
        lightscript l = Host.addcell(new Vector3(0, 10, 0));
        lightscript.Dna dna = new lightscript.Dna();
        dna.add(gene(1, 0.5f));
        dna.add(gene(3, 2f));
        l.rateofmutats = 0;
        // The rate is set on the lightscript of the object passed to mutat.
        dna.mutat(l.gameObject);
        Assert.Equal("1 0.5 3 2", describe(dna.genes));
        l.rateofmutats = 1;
        dna.mutat(l.gameObject);
        Assert.NotEqual("1 0.5 3 2", describe(dna.genes));
    }

    [Fact]
    public void collisions_spend_the_shield_then_the_wall_and_absorb_or_destroy()
    {
        Host.buildscene();
        cell(-10, 10, 0, new lightscript.cell1 { alpa = 10, energy = 1 });
        // The first cell and this body are 2 apart, so they touch. The other pairs below are also
        // 2 apart, and the pairs are 10 or more from each other.
        Host.addbody("destroy", new Vector3(-10, 10, 2));
        lightscript s1 = cell(0, 10, -10, new lightscript.cell1 { energy = 1, shield = 1 });
        // Both cells hold 1 shield, and both end with no shield and no wall.
        lightscript s2 = cell(0, 10, -8, new lightscript.cell1 { energy = 1, shield = 1 });
        lightscript light = cell(0, 10, 0, new lightscript.cell1 { energy = 1, shield = 0, wall = 100 });
        lightscript heavy = cell(0, 10, 2, new lightscript.cell1 { energy = 1, shield = 0, wall = 100 });
        lightscript weak = cell(10, 10, 0, new lightscript.cell1 { alpa = 5, energy = 1, shield = 0, wall = 10 });
        lightscript strong = cell(10, 10, 2, new lightscript.cell1 { energy = 1, shield = 0, wall = 100 });
        // The heavier body loses less wall: 99 against the lighter one's 48.
        heavy.gameObject.GetComponent<Rigidbody>().mass = 2;
        strong.gameObject.GetComponent<Rigidbody>().mass = 2;
        Engine.PlayFrame();
        // The cell that touched destroy and weak are gone; the rest keep scene order.
        Assert.Equal(new[] { s1, s2, light, heavy, strong }, Object.FindObjectsOfType<lightscript>());
        // The cell that touched "destroy" gave its 10 alpha and 1 energy back.
        Assert.Equal(500031f, pool(), 0.05f);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f }, new[] { s1.mcell.shield, s2.mcell.shield, s1.mcell.wall, s2.mcell.wall });
        Assert.Equal(48f, light.mcell.wall);
        Assert.Equal(99f, heavy.mcell.wall);
        // Strong absorbed weak's 5 alpha and 1 energy.
        Assert.Equal(5f, strong.mcell.alpa);
        Assert.Equal(2f, strong.mcell.energy);
    }

    [Fact]
    public void death_removes_a_cell_with_no_energy_and_shield_or_out_of_the_box()
    {
        Host.buildscene();
        cell(0, 10, 0, new lightscript.cell1 { alpa = 10, energy = 0.04f, shield = 0 });
        lightscript runner = cell(18, 10, 0, new lightscript.cell1 { energy = 1 });
        // It moves 150 × 0.02 = 3 per frame, so it is at x = 21 after this frame, outside the wall
        // at x = 20.
        runner.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(150, 0, 0);
        // The starving cell leaves in this first frame.
        Engine.PlayFrame();
        Assert.Equal(new[] { runner }, Object.FindObjectsOfType<lightscript>());
        Assert.Equal(500030.04f, pool(), 0.05f);
        Engine.PlayFrame();
        Assert.Empty(Object.FindObjectsOfType<lightscript>());
        // The runner was removed as its grant fell due: it takes none, and all it held is back.
        Assert.Equal(500031.04f, pool(), 0.05f);
        // A cell that never collides spends its shield on genome reads, then starves.
        cell(0, 10, 0, new lightscript.cell1 { energy = 0.04f }).readperframe = 1;
        // Reading every frame, it runs out within ten frames.
        for (int f = 0; f < 10; f++) { Engine.PlayFrame(); }
        Assert.Empty(Object.FindObjectsOfType<lightscript>());
        // Each model's own empty object leaves with its cell.
        Assert.Null(GameObject.Find("New Game Object"));
    }

    [Fact]
    public void pool_hands_out_only_above_the_cost_takes_back_and_is_set_back_each_frame()
    {
        Host.buildscene();
        // One frame runs data's Start before its methods are called directly.
        Engine.PlayFrame();
        data d = GameObject.Find("data").GetComponent<data>();
        d.add(new lightscript.cell1());
        // Drains alpha handouts until takealpha returns 0.
        while (d.takealpha() > 0) { }
        Assert.Equal(0f, d.takealbeta());
        // Giving back 120 beta lets one takealbeta hand out exactly that, and the next one gets 0.
        d.give(0, 120, 0);
        Assert.Equal(120f, d.takealbeta());
        Assert.Equal(0f, d.takealbeta());
        // Handed out through add and give: 750 - 600.
        Engine.PlayFrame();
        Assert.Equal(500000f - 150f, pool());
    }
}
