/*
 * Runs the model outside the engine. It builds the walled box and the data object, then places
 * four cells: two below y = 25 and two above. It adds a body tagged destroy at the centre and a
 * cellscript object, then plays frames. Every tenth frame, and the last, it sums the alpha, beta
 * and energy of the cells still in the scene. Afterwards it applies a few cellscript genes to a
 * fresh cell_mn and prints its stores and energy after each one. The tests also use buildscene,
 * addbody and addcell, so their scenes match this one.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the host's part in place of the engine: builds the scene that lightscript expects, plays
/// frames and prints what the cells hold.
/// </summary>
public static class Host
{
    /// <summary>
    /// The box, 40 wide and 50 high (alpha feeds below y = 25, beta above), and the pool.
    /// </summary>
    public static void buildscene()
    {
        // NewScene empties the scene and the contact set and resets game time, so buildscene can
        // be called once per test.
        Engine.NewScene();
        // The planes sit at the box's faces: floor at y = 0, roof at y = 50, side walls at x = ±20
        // and z = ±20, so the inside spans −20 to 20 across and 0 to 50 up.
        plane("Plane", 0, 0, 0);
        plane("Plane (5)", 0, 50, 0);
        plane("Plane (3)", -20, 25, 0);
        plane("Plane (4)", 20, 25, 0);
        plane("Plane (2)", 0, 25, -20);
        plane("Plane (1)", 0, 25, 20);
        // The tests find data's component through this object name.
        new GameObject("data").AddComponent<data>();
    }

    static void plane(string name, float x, float y, float z)
    {
        new GameObject(name).transform.position = new Vector3(x, y, z);
    }

    public static GameObject addbody(string tag, Vector3 position)
    {
        GameObject g = new GameObject(tag);
        g.tag = tag;
        g.transform.position = position;
        // The frame loop treats each body as a sphere of diameter localScale.x, so two bodies of
        // scale 3 touch once their centres are 3 apart or closer.
        g.transform.localScale = new Vector3(3, 3, 3);
        g.AddComponent<Rigidbody>();
        return g;
    }

    public static lightscript addcell(Vector3 position)
    {
        GameObject g = addbody("cell", position);
        g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        return g.AddComponent<lightscript>();
    }

    static void Main(string[] args)
    {
        // A non-numeric argument makes int.Parse throw; a count of zero or less plays no frames
        // but still runs the gene part below.
        int frames = args.Length > 0 ? int.Parse(args[0]) : 100;
        buildscene();
        addcell(new Vector3(-10, 10, -10));
        addcell(new Vector3(10, 10, 10));
        addcell(new Vector3(-10, 40, 10));
        addcell(new Vector3(10, 40, -10));
        addbody("destroy", new Vector3(0, 25, 0));
        new GameObject("cellscript").AddComponent<cellscript>();
        for (int f = 1; f <= frames; f++)
        {
            Engine.PlayFrame();
            // With 25 frames this prints after frames 10, 20 and 25.
            if (f % 10 == 0 || f == frames)
            {
                // Objects destroyed in a frame have left the scene by its end, so they are not
                // counted.
                lightscript[] cells = UnityEngine.Object.FindObjectsOfType<lightscript>();
                float alpha = 0, beta = 0, energy = 0;
                foreach (lightscript l in cells)
                {
                    alpha += l.mcell.alpa;
                    beta += l.mcell.beta;
                    energy += l.mcell.energy;
                }
                Console.WriteLine($"frame {f}, time {Time.time:0.00}: {cells.Length} cells hold {alpha:0.##} alpha, {beta:0.##} beta, {energy:0.###} energy");
            }
        }

        // cellscript's model: genes of index 0 create stores, genes of index 7 select one.
        cellscript.cell_mn cell = new cellscript.cell_mn();
        applygene(cell, 0, 0.1f);
        applygene(cell, 0, 0.5f);
        // As the model's tests show, a second 0.1 lies within 5 percent of the first store, so it
        // adds nothing but still costs energy.
        applygene(cell, 0, 0.1f);
        applygene(cell, 7, 0.5f);
        // 0.9 matches neither store; per the tests, storeopen keeps its value and the miss costs
        // more than the hit above.
        applygene(cell, 7, 0.9f);
    }

    static void applygene(cellscript.cell_mn cell, int indx, float other)
    {
        cellscript.gene g = new cellscript.gene(false);
        g.indx = indx;
        g.others[0] = other;
        g.apply(cell);
        Console.WriteLine($"gene {indx} ({other}): stores [{string.Join(", ", cell.stores.ConvertAll(s => s.storeid))}], openstore {cell.openstore}, storeopen {cell.storeopen}, energy {cell.energy:0.#####}");
    }
}
