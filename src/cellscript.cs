/*
 * Models a cell whose genome is a list of genes, each an integer index plus seven float
 * parameters, and which spends energy when its genes act. Each gene passes itself and the cell to
 * one shared bookofgenuim. The book's switch on the index decides the effect, and only indices 0
 * and 7 change anything. Index 0 creates a store keyed by others[0] unless a near match already
 * exists. Index 7 marks a matching store as the open one. The static random source and the book
 * are shared by every gene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start creates the cell model and Update does nothing.
/// </summary>
public class cellscript : MonoBehaviour
{

    private cell_mn mcell;
    /// <summary>
    /// Length of every gene's parameter array, so the valid parameter positions are 0 to 6.
    /// </summary>
    public static int genelength=7;
    /// <summary>
    /// Shared by every gene: it applies gene effects, and its Length bounds the random indices of
    /// new genes.
    /// </summary>
    public static bookofgenuim book=new bookofgenuim();
    public static System.Random rd = new System.Random();
    private void Start()
    {
        // The new cell has no genes, no stores, zero energy and ten material slots that start at
        // 0.
        mcell = new cell_mn();
        
    }

    private void Update()
    {
    }
    

   public class cell_mn
    {
        public Dna celldna;
        public double[] materials;
        public List<store> stores;
        /// <summary>
        /// openstore and storeopen are set together by an index-7 gene: openstore holds the matched
        /// store's id and storeopen its position in stores.
        /// </summary>
        public float openstore;
        public int storeopen;
        /// <summary>
        /// Gene costs are subtracted with no floor, so energy can become negative.
        /// </summary>
        public double energy;
        public cell_mn()
        {
            materials = new double[10];
            stores = new List<store>();
            celldna = new Dna();
        }
    }
    public class Dna
    {

        private List<gene> dna;
        public Dna()
        {
            dna=new List<gene>();
        }
        /// <summary>
        /// Appends a fixed starter genome of 31 genes, each built with rand false so its index is
        /// set explicitly. It opens with a store creation and a store selection for id 0.1, then
        /// index-1 genes with others[0] from 0.1 to 1.0, then genes with indices 2 to 6, and it
        /// ends with an index-8 gene.
        /// </summary>
        public void createfirstdna()
        {
            gene g = new gene(false);
            g.indx = 0;
            g.others[0] = 0.1f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 7;
            g.others[0] = 0.1f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 1;
            g.others[0] = 0.1f;
            g.others[1] = 0.1f;
            dna.Add(g);
            // The counter is a float, so i / 10f gives 0.2, 0.3 and so on up to 1.0 for the nine
            // genes.
            for(float i = 2; i < 11; i++)
            {
                g = new gene(false);
                g.indx = 1;
                g.others[0] = i/ 10f;
                g.others[1] = 0.1f;
                dna.Add(g);
            }
            g = new gene(false);
            g.indx =2;
            g.others[0] = 0.1f;
            g.others[1] = 0.1f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 3;
            g.others[0] = 0.1f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 4;
            g.others[0] = 0.01f;
            g.others[1] = 0.1f;
            g.others[2] = 0.01f;
            g.others[3] = 0.5f;
            g.others[4] = 1f;
            g.others[5] = 0.5f;
            g.others[6] = 0.6f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 5;
            g.others[0] = 0f;
            g.others[1] = 0f;
            g.others[2] = 0f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 5;
            g.others[0] = 1f;
            g.others[1] = 0f;
            g.others[2] = 0f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 6;
            dna.Add(g);
            g = new gene(false);
            g.indx = 2;
            g.others[0] = 0f;
            g.others[1] = -0.1f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 1;
            g.others[0] = 0.1f;
            g.others[1] = 0.1f;
            dna.Add(g);
            for (float i = 2; i < 11; i++)
            {
                g = new gene(false);
                g.indx = 1;
                g.others[0] = i / 10f;
                g.others[1] = 0.1f;
                dna.Add(g);
            }
            g = new gene(false);
            g.indx = 3;
            g.others[0] = 0.4f;
            dna.Add(g);
            g = new gene(false);
            g.indx = 8;
            dna.Add(g);
          

        }
    }
    public class gene
    {
        public int indx;
        public float[] others;
        public gene(bool rand=true)
        {
            // Parameters start as seven zeros; with rand false, indx stays 0 until the caller sets
            // it.
            others = new float[genelength];
            if (rand == true)
            {
                 // The upper bound of rd.Next is exclusive, so with Length 10 a random gene gets
                 // an index from 0 to 9.
                 indx = rd.Next(0,book.Length);
            }
             

        }
        public void apply(cell_mn cl)
        {
            book.aplygene(this, cl);
        }
    }
    
    public class bookofgenuim
    {
        
        private int length = 10;
        public int Length
        {get { return length; }}

        public void aplygene(gene gn,cell_mn cl)
        {


            
           
            // flaged stays true until a matching store is found; i counts store positions for
            // index 7.
            bool flaged = true;
            int i = 0;
            switch (gn.indx)
            {
                // Every run costs 0.001. A match costs 0.002 more and adds nothing, so repeating
                // the gene only drains energy.
                case 0:
                    cl.energy -= 0.001;

                    foreach(store s1 in cl.stores)
                    {
                       // Stores match when storeid lies within 5% of others[0] relative to
                       // storeid, e.g. 0.1 matches 0.095 to 0.105; a storeid of 0 matches only 0.
                       if( Mathf.Abs(s1.storeid-gn.others[0])<=0.05f*Mathf.Abs(s1.storeid))
                        {
                            flaged = false;
                            cl.energy -= 0.002;
                            break;
                        }
                    }
                    if (flaged)
                    {
                        store s2 = new store();
                        s2.storeid= gn.others[0];
                        cl.stores.Add(s2);
                        return;
                    }

                    return;
                // Scans in list order and stops at the first match. For example, with stores 0.1
                // and 0.5 and others[0] of 0.5, openstore becomes 0.5 and storeopen becomes 1.
                case 7:
                     cl.energy -= 0.00001;
                     i = 0;
                     
                    foreach(store s1 in cl.stores)
                    {
                       if( Mathf.Abs(s1.storeid-gn.others[0])<=0.05f*Mathf.Abs(s1.storeid))
                        {
                            cl.openstore = s1.storeid;
                            cl.storeopen = i;
                            flaged = false;
                            break;
                        }
                        i++;

                    }
                    // With no match, openstore and storeopen keep their earlier values and 0.002
                    // more is charged.
                    if (flaged)
                    {
                        cl.energy -= 0.002;
                    }
                    return;
                    
            }
            
        }

    }
    public class wall
    {
        public wall() { }
    }
    /// <summary>
    /// A store carries only its id, and ids are compared with the 5% tolerance in aplygene.
    /// </summary>
    public class store
    {
        public float storeid;  
        public store() { }
    }
}
