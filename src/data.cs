/*
 * Keeps one energy pool shared by all cells and hands it out as alpha and beta units, worth 3 and
 * 5 energy each. Cells draw grants through add, merge holdings through add2 and return energy
 * through give. echeck tallies what this instance has handed out minus what came back. Each Update
 * settles the pool so that pool plus echeck equals maxe, then clears the per-frame lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class data : MonoBehaviour
{
    /// <summary>
    /// Static, so every data instance draws from one pool; maxe is the total that the pool and the
    /// cells' holdings are settled to.
    /// </summary>
    static float energy = 500000;
    static float maxe = 500000;
    /// <summary>
    /// Energy-weighted holdings handed to cells: grants raise it and give lowers it.
    /// </summary>
    float echeck;
   
   
    /// <summary>
    /// These per-frame lists are emptied at the end of every Update; cs2 is read in step with
    /// parts2, so parts2 needs an entry for each cs2 cell.
    /// </summary>
    List<lightscript.cell1> cs;
    List<lightscript.cell1> cs2;
    List<float[]> parts2;
    List<float[]> parts;
    // Start is called before the first frame update
    void Start()
    {
        cs = new List<lightscript.cell1>();
        cs2 = new List<lightscript.cell1>();
        parts = new List<float[]>();
        parts2 = new List<float[]>();
        
    }
        /// <summary>
        /// Grants 50 alpha for 150 energy when the pool is above 150, and otherwise grants 0 and
        /// takes nothing. For example, a pool of 151 drops to 1.
        /// </summary>
        public float takealpha()
    {
        float alp = 0;
        if (energy - 150 > 0)//we do this because we do not use all energy
        {
            if (energy > 0)
            {
                alp = 50;
            }
            else { return 0; }
            if (energy > 0)
            {
                energy = energy - (alp * 3);
            }
            else { return 0; }
        }
        return alp;
    }

    /// <summary>
    /// Works like takealpha, granting 120 beta for 600 energy, and needs more than 600 in the pool.
    /// </summary>
    public float takealbeta()
    {
        float alp = 0;
        if (energy - 600 > 0)//we do this because we do not use all energy
        {
            if (energy > 0)
            {
                alp = 120;
            }
            else { return 0; }
            if (energy > 0)
            {
                energy = energy - (alp * 5);
            }
            else { return 0; }
        }
        return alp;
    }
    /// <summary>
    /// Moves every holding of c2 into c1 and zeroes c2, so neither the pool nor echeck changes.
    /// </summary>
    public void add2(lightscript.cell1 c1, lightscript.cell1 c2)//(parent,breathee)
    {
        c1.alpa = c1.alpa + c2.alpa;
        c2.alpa = 0;
        c1.beta = c1.beta + c2.beta;
        c2.beta = 0;
        c1.energy = c1.energy + c2.energy;
        c2.energy = 0;

    }
    /// <summary>
    /// Alpha is taken before beta. A pool of 700 grants 50 alpha and drops to 550, which is too
    /// little for beta.
    /// </summary>
    public void add(lightscript.cell1 c1)
    {
        float alp = takealpha();
        float bet = takealbeta();
        c1.alpa = c1.alpa + alp;
        c1.beta = c1.beta + bet;
        echeck = echeck + (alp * 3 + bet * 5);
    }
    /// <summary>
    /// Adds the returned holdings to the pool at the same 3 and 5 weights and removes them from
    /// echeck.
    /// </summary>
    public void give(float alpha, float beta, float e)
    {
        energy = energy + (alpha * 3);
        energy = energy + (beta * 5);
        energy = energy + e;

        echeck = echeck - (alpha * 3 + beta * 5 + e);
    }
    // Update is called once per frame
    void Update()
    {
        // Each cs cell gets a grant, and its whole weighted holding is added to echeck.
        foreach(lightscript.cell1 c in cs)
        {
            float al = takealpha();
            float be = takealbeta();
            c.alpa = c.alpa + al;
            c.beta = c.beta + be;
            echeck = echeck + (c.alpa * 3 + c.beta * 5+ c.energy);

        }
        int i = 0;
        

        foreach (lightscript.cell1 c in cs2)
        {
            c.alpa = c.alpa + parts2[i][0];
            c.beta = c.beta + parts2[i][1];
            c.energy = c.energy + parts2[i][2];
            echeck = echeck + (parts2[i][0] * 3 + parts2[i][1] * 5 + parts2[i][2]);
            i++;
        }
        foreach (float[] f in parts)
        {
            float e = (f[0] * 3 + f[1] * 5 + f[2]);
           energy = energy + e;
        }
        // Both branches set the pool to maxe - echeck. For example, with echeck 1000 and a pool of
        // 498,500, the pool becomes 499,000.
        if (echeck + energy < maxe)
        {
            energy = maxe - echeck;
        }
        else
        {
            if(echeck + energy > maxe)
            {
                energy = maxe - echeck;
            }
        }

        // Replacing the lists means each entry is used for one Update only.
        parts = new List<float[]>();
        cs = new List<lightscript.cell1>();
        cs2 = new List<lightscript.cell1>();
        parts2 = new List<float[]>();
        
    }

    

}
