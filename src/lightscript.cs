/*
 * Drives each cell object in the scene through a cell1 model. The model holds alpha, beta and
 * energy drawn from the shared data pool, plus a shield, a wall and a genome of two-number genes.
 * Update removes the cell when it leaves the box bounded by six named planes or when both its
 * energy and its shield are used up. It also asks the pool for a grant every 0.25 seconds and runs
 * the genome every 1/readperframe frames. A gene's rounded first number picks an action (burning
 * alpha or beta, copying the cell, pushing it, changing its mass or building its wall), and its
 * second number sets the amount. Spent energy is paid back to the pool through giveback.
 */
using System.Collections.Generic;
using UnityEngine;

public class lightscript : MonoBehaviour
{
   
    public GameObject point;
    public cell1 mcell;
    /// <summary>
    /// With 0.1, the genome is read once every 10 frames.
    /// </summary>
    public float readperframe = 0.1f;
    /// <summary>
    /// The same chance gates whether a copy mutates at all and each of its mutation steps.
    /// </summary>
    public float rateofmutats = 0.15f;
    /// <summary>
    /// Upper bound for a new gene's first number, so fresh genes pick action types 0 to 7.
    /// </summary>
    public static float max = 7;
    /// <summary>
    /// Count of numbers in a new gene: the action type and the amount.
    /// </summary>
    public static int numgen = 2;
    public float shield;
    private float nextgrant;
    private float next;

    public GameObject dat;
    data dh;

    /// <summary>
    /// Counts Update calls; genome reads are scheduled against it.
    /// </summary>
    private float framecount = 0;
    // Start is called before the first frame update
    void Start()
    {
        dat = GameObject.Find("data");
        dh = dat.GetComponent<data>();
        float right = GameObject.Find("Plane (4)").GetComponent<Transform>().position.x;
        float left = GameObject.Find("Plane (3)").GetComponent<Transform>().position.x;
        float up = GameObject.Find("Plane (1)").GetComponent<Transform>().position.z;
        float down = GameObject.Find("Plane (2)").GetComponent<Transform>().position.z;
        float upy = GameObject.Find("Plane (5)").GetComponent<Transform>().position.y;
        float downy = GameObject.Find("Plane").GetComponent<Transform>().position.y;
        Vector3 tr = this.gameObject.GetComponent<Rigidbody>().position;


        // The integer overload gives 0 to 99, so the reads of cells spawned together fall on
        // different frames.
        framecount = Random.Range(0, 100);

        // For example, with framecount 40 and readperframe 0.1, the first read comes after frame
        // 50.
        next = framecount + 1 / readperframe;
        // A cell spawned without a model gets a fresh genome, 0.2 energy, and a first read after
        // 1/readperframe frames regardless of framecount.
        if (mcell == null)
        {
            mcell = new cell1();
            mcell.energy = 0.2f;
            next = 1 / readperframe;
        }
        // A cell spawned outside the box is removed at once, and its holdings go back to the pool.
        if (tr.x > right || tr.x<left||tr.z>up||tr.z<down||tr.y>upy||tr.y<downy)
        {
            mydestroy();
        }

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "destroy")
        {

            mydestroy(true);

        }
        // Each shield point absorbs one hit. After that, the wall loses the other body's mass,
        // plus 50 more when this body is lighter. For example, a wall of 60 hit by mass 2 while
        // this body has mass 1 drops to 60 - 50 - 2 = 8.
        if (collision.gameObject.tag == "cell")
        {
            if (mcell.shield > 0)
            {
                mcell.shield--;
                return;
            }
            if (this.gameObject.GetComponent<Rigidbody>().mass < collision.gameObject.GetComponent<Rigidbody>().mass)
            {
                mcell.wall =mcell.wall -50;
            }
            mcell.wall = mcell.wall - collision.gameObject.GetComponent<Rigidbody>().mass;
            // Only a cell whose wall breaks while the other's wall holds is consumed. Its alpha,
            // beta and energy pass to the other cell through add2 instead of to the pool. If both
            // walls are down, neither cell is removed here.
            if (mcell.wall <= 0&&collision.gameObject.GetComponent<lightscript>().mcell.wall>0)
            {
                frameadd2(collision.gameObject.GetComponent<lightscript>().mcell, mcell);
                Destroy(this.gameObject);
                // Also removes the empty scene object that every cell1 creates.
                Destroy(mcell.obj);
            }


        }
    }

    void readdna(bool copyt = true)
    {
        mcell.readdna(this.gameObject, copyt);
    }

    // Update is called once per frame
    void Update()
    {

        // The bounds are looked up by object name on every frame.
        float right = GameObject.Find("Plane (4)").GetComponent<Transform>().position.x;
        float left = GameObject.Find("Plane (3)").GetComponent<Transform>().position.x;
        float up = GameObject.Find("Plane (1)").GetComponent<Transform>().position.z;
        float down = GameObject.Find("Plane (2)").GetComponent<Transform>().position.z;
        float upy = GameObject.Find("Plane (5)").GetComponent<Transform>().position.y;
        float downy = GameObject.Find("Plane").GetComponent<Transform>().position.y;
        Vector3 tr = this.gameObject.GetComponent<Rigidbody>().position;
        // A cell dies once its energy is 0.05 or less and its shield is spent.
        if (tr.x > right || tr.x < left || tr.z > up || tr.z < down || tr.y > upy || tr.y < downy||((mcell.energy<=0.05&&mcell.shield<=0)))
        {
            mydestroy();
            return;
        }
        // nextgrant starts at 0, so the first Update already asks for a grant.
        if (Time.time > nextgrant)
        {
             frameadd();
            nextgrant = Time.time + .25f;
        }
        // Reads go by framecount, every 1/readperframe frames, rather than by time.
        if (framecount > next)
        {
            readdna();
            next = framecount + 1 / readperframe;
            // The shield also drops once per read, so the starting 3 wears off after three reads
            // without hits and then goes negative.
            mcell.shield--;
        }
        framecount++;

    }
    /// <summary>
    /// Zeroes the holdings before handing them to give, so a second call returns nothing twice. It
    /// looks up data if dh is not set yet.
    /// </summary>
    public void mydestroy(bool k = false)
    {
        if (dh == null) { dat = GameObject.Find("data"); dh = dat.GetComponent<data>(); }
        float a = mcell.alpa;
        float b = mcell.beta;
        float c = mcell.energy;
        mcell.alpa = 0;
        mcell.beta = 0;
        mcell.energy = 0;
        dh.give(a, b, c);
        Destroy(this.gameObject);
        Destroy(mcell.obj);
    }
    /// <summary>
    /// frameadd and frameadd2 find the data object by name on each call instead of using dh.
    /// </summary>
    public void frameadd()
    {
        GameObject.Find("data").GetComponent<data>().add(mcell);

    }
    public void frameadd2(cell1 mc1, cell1 mc2)
    {
        GameObject.Find("data").GetComponent<data>().add2(mc1, mc2);

    }
    public class cell1
    {
        public float alpa;
        public float beta;
        public float energy;
        /// <summary>
        /// A new cell's shield takes three collisions or genome reads before its wall is hit.
        /// </summary>
        public float shield = 3;
        /// <summary>
        /// Starts at 0, is raised or lowered by type-7 genes and is worn down by collisions.
        /// </summary>
        public float wall;
        Dna mydna = new Dna();
        /// <summary>
        /// Each cell1 creates an empty scene object, which mydestroy removes along with the cell.
        /// </summary>
        public GameObject obj=new GameObject();
        public cell1()
        {
            mydna.setfirstdna();
        }
        public void readdna(GameObject g, bool copyt = true)
        {
            mydna.read(g, this, copyt);
        }
        /// <summary>
        /// Returns a cell with a deep copy of this genome but fresh holdings: zero alpha, beta,
        /// energy and wall, and a shield of 3. The caller sets the energy.
        /// </summary>
        public cell1 copy()
        {
            cell1 aa = new cell1();
            aa.mydna = mydna.copy();
            return aa;
        }
        public bool mutat(GameObject g)
        {
            // Two gates use the same rate. With 0.15, this returns true 15% of the time, and each
            // of the six steps then changes the genome with a chance of 0.15.
            if (Random.Range(0, 1f) > g.GetComponent<lightscript>().rateofmutats)
            {
                return false;
            }
            for (int i = 0; i < 6; i++)
            {
                mydna.mutat(g);
            }
            return true;
        }

    }
    public class Dna
    {
        public List<gene> genes;
        /// <summary>
        /// A passed list is used as is, so the Dna and the caller share it.
        /// </summary>
        public Dna(List<gene> genes2 = null)
        {
            if (genes2 != null)
            {
                genes = genes2;
            }
            else
            {
                genes = new List<gene>();
            }
        }
        /// <summary>
        /// Both genes are built at random and then given fixed numbers. {0, 0.1} burns 0.1 alpha
        /// per read, and {2, 0.1} copies the cell with 0.1 energy.
        /// </summary>
        public void setfirstdna()
        {

            gene g = new gene();
            float[] aa = { 0, .1f };
            g.genfetures = aa;
            add(g);
            float[] bb = { 2, .1f };
            g = new gene();
            g.genfetures = bb;
            add(g);
        }
        public void add(gene g)
        {
            genes.Add(g);
        }
        public Dna copy()
        {
            Dna a = new Dna();
            foreach (gene g in genes)
            {
                a.add(g.copy());
            }
            return a;
        }
        /// <summary>
        /// Genes run in list order, so earlier genes change the energy that later genes see.
        /// </summary>
        public void read(GameObject g, cell1 c, bool copyt = true)
        {
            foreach (gene g1 in genes)
            {
                g1.read(g, c, copyt);
            }

        }
        public void mutat(GameObject gg)
        {
            if (Random.Range(0, 1f) > gg.GetComponent<lightscript>().rateofmutats)
            {
                return;
            }
            // v picks 2 to scale one number of a gene, 1 to delete the gene, or 0 to insert a new
            // random gene before it; any other value does nothing.
            int v = (int)Random.Range(0, 3f);
            int ii = Random.Range(0, genes.Count);
            // With no genes, ii is 0 and v is forced to 0, so an empty genome can only grow. An
            // insert goes after the last gene only when the list is empty.
            if (genes.Count == 0) { v = 0; }
            switch (v)
            {
                case (2):
                    genes[ii].mutat();
                    break;
                case (1):

                    genes.RemoveAt(ii);

                    break;
                case (0):
                    gene gg1 = new gene();
                    genes.Insert(ii, gg1);
                    break;
                default:
                    break;
            }
        }
    }
    public class gene
    {
        public float[] genfetures;
        /// <summary>
        /// Given m, copies its numbers through m.copy(). Otherwise the first number is drawn from
        /// [0, max], and the second is a quotient of two random values between about -88.9 and
        /// 88.9.
        /// </summary>
        public gene(gene m = null)
        {
            if (m != null)
            {
                genfetures = m.copy().genfetures;
            }
            else
            {
                genfetures = new float[numgen];
                for (int i = 0; i < genfetures.Length; i++)
                {
                    if (i == 0)
                    {
                        genfetures[i] = Random.Range(0, max);
                    }
                    else
                    {
                        genfetures[i] = (Random.Range(-80000, 80000f)) / Random.Range(900, 10000f);
                    }
                }
            }
        }
        /// <summary>
        /// Builds a random gene and overwrites it from the front, so the result has numgen numbers
        /// and the source must not be longer.
        /// </summary>
        public gene copy()
        {
            gene g = new gene();

            for (int i = 0; i < genfetures.Length; i++)
            {

                g.genfetures[i] = genfetures[i];


            }
            return g;
        }
        /// <summary>
        /// The factor lies between -15 and 15, so a number can flip sign, shrink or grow. On the
        /// first number this changes the action; for example, 2.1 times 3 gives 6.3, which is type
        /// 6.
        /// </summary>
        public void mutat()
        {

            int i = Random.Range(0, genfetures.Length);
            genfetures[i] = genfetures[i] * (Random.Range(-15000f, 15000f) / Random.Range(1000f, 19000f));
        }
        public void read(GameObject g, cell1 c, bool copyt = true)
        {
            // Rounding and taking the absolute value map -2.4 to type 2; a type above 7 matches no
            // branch and does nothing.
            float type = Mathf.Abs(Mathf.Round(genfetures[0]));
            float amount = genfetures[1];
            if (type == 0)
            {
                amount = Mathf.Abs(amount);
                // Alpha burns only below height 25 and only when more than amount alpha is held.
                if (g.GetComponent<Rigidbody>().position.y < 25 && c.alpa > amount && c.energy >= 0.05f)
                {
                    c.alpa = c.alpa - amount;
                        // Each alpha unit yields 3 energy, and 0.05 per burn goes back to the
                        // pool. For example, an amount of 0.1 costs 0.1 alpha and adds 0.25
                        // energy.
                        c.energy = c.energy + burnreturnalpha(amount)-0.05f;
                    giveback(g, .05f);
                }
                else
                {
                    // A failed action still costs 0.01 of upkeep, or all remaining energy if 0.01
                    // or less is left, and that goes back to the pool.
                    if (c.energy >.01)
                    {
                        c.energy = c.energy - .01f;
                        giveback(g, .01f);
                        
                    }
                    else
                    {
                        giveback(g,c.energy);
                        c.energy = 0;
                    }
                }
                return;
            }
            if (type == 1)
            {
                amount = Mathf.Abs(amount);
                // Beta burns only above height 25 and needs energy strictly above 0.05; each unit
                // yields 5 energy.
                if (g.GetComponent<Rigidbody>().position.y > 25 && c.beta > amount&& c.energy > 0.05f)
                {
                    c.beta = c.beta - amount;
                        c.energy = c.energy + burnreturnbeta(amount)-0.05f;
                    giveback(g, .05f);
                }
                else
                {
                    if (c.energy > .01)
                    {
                        c.energy = c.energy - .01f;
                        giveback(g, .01f);
                    }
                    else
                    {
                        giveback(g, c.energy);
                        c.energy = 0;
                    }
                }
                return;
            }
            if (type == 2)
            {
                // With copyt false, copy genes are skipped; a newborn's first read uses this.
                if (copyt)
                {
                    amount = Mathf.Abs(amount);
                    // When energy falls short of amount, a cell with more than 0.09 gives all of
                    // it to the child and keeps 0. Otherwise it pays upkeep and does not copy.
                    if (c.energy < amount)
                    {
                        if (c.energy > .09)
                        {
                            amount = c.energy;
                        }
                        else
                        {
                            if (c.energy > .01)
                            {
                                c.energy = c.energy - .01f;
                                giveback(g, .01f);
                            }
                            else
                            {
                                giveback(g, c.energy);
                                c.energy = 0;
                            }
                            return;
                        }

                    }
                    // The parent's share is paid into the pool, and the child starts with the same
                    // amount as its energy.
                    giveback(g, Mathf.Abs(amount));
                    c.energy = c.energy - amount;

                    // The child is a clone of the parent's object at the same position, with its
                    // scale reset to 3.5.
                    GameObject g1 = Instantiate(g, g.transform.position, Quaternion.identity);
                    g1.GetComponent<Transform>().localScale = new Vector3(3.5f, 3.5f, 3.5f);
                    cell1 c1 = g.GetComponent<lightscript>().mcell.copy();
                    c1.energy = amount;
                    Material material;
                    // A mutated child gets a random new colour one time in five.
                    if (c1.mutat(g))
                    {
                        if (Random.Range(0, 1f) > .8)
                        {
                            Color color = new Color(Random.Range(0, 1f), Random.Range(0, 1f), Random.Range(0, 1f), 1f);

                            MeshRenderer rnd = g1.GetComponent<MeshRenderer>();
                            material = new Material(Shader.Find("Standard"));
                            rnd.material.CopyPropertiesFromMaterial(material);
                            material.color = color;
                            Destroy(rnd.material);
                            rnd.material = material;
                        }
                    }
                    // The child gets its model and a grant, then reads its genome once with copyt
                    // false, so it cannot copy again within this step.
                    g1.GetComponent<lightscript>().mcell = c1;
                    g1.GetComponent<lightscript>().frameadd();
                    g1.GetComponent<lightscript>().readdna(false);
                    // The child's first read comes 1/readperframe frames after framecount 0.
                    g1.GetComponent<lightscript>().next = 1 / g.GetComponent<lightscript>().readperframe;
                    return;
                    
                }
                return;
            }
            if (type == 3)
            {

                // In short supply, any energy above 0.03 is all spent and becomes the amount. For
                // example, an amount of -0.5 with 0.2 energy spends 0.2 and pushes in the positive
                // direction.
                if (c.energy < Mathf.Abs(amount))
                {
                    if (c.energy > .03)
                    {
                        amount = c.energy;
                    }
                    else
                    {
                        if (c.energy > .01)
                        {
                            c.energy = c.energy - .01f;
                            giveback(g, .01f);
                        }
                        else
                        {
                            giveback(g, c.energy);
                            c.energy = 0;
                        }
                        return;
                    }

                }
                giveback(g, Mathf.Abs(amount));
                c.energy = c.energy - Mathf.Abs(amount);
                Vector3 v1 = g.GetComponent<Rigidbody>().velocity;
                // Type 3 pushes along x, type 4 along y and type 5 along z.
                Vector3 vnew = new Vector3(v1.x + calcvelocity(amount, g), v1.y, v1.z);
                g.GetComponent<Rigidbody>().velocity = vnew;

                return;
            }
            if (type == 4)
            {

                if (c.energy < Mathf.Abs(amount))
                {
                    if (c.energy > .03)
                    {
                        amount = c.energy;
                    }
                    else
                    {
                        if (c.energy > .01)
                        {
                            c.energy = c.energy - .01f;
                            giveback(g, .01f);
                        }
                        else
                        {
                            giveback(g, c.energy);
                            c.energy = 0;
                        }
                        return;
                    }

                }
                giveback(g, Mathf.Abs(amount));
                c.energy = c.energy - Mathf.Abs(amount);
                Vector3 v2 = g.GetComponent<Rigidbody>().velocity;
                Vector3 vnew2 = new Vector3(v2.x, v2.y + calcvelocity(amount, g), v2.z);
                g.GetComponent<Rigidbody>().velocity = vnew2;

                return;
            }
            if (type == 5)
            {

                if (c.energy < Mathf.Abs(amount))
                {
                    if (c.energy > .03)
                    {
                        amount = c.energy;
                    }
                    else
                    {
                        if (c.energy > .01)
                        {
                            c.energy = c.energy - .01f;
                            giveback(g, .01f);
                        }
                        else
                        {
                            giveback(g, c.energy);
                            c.energy = 0;
                        }
                        return;
                    }

                }
                giveback(g, Mathf.Abs(amount));
                c.energy = c.energy - Mathf.Abs(amount);
                Vector3 v3 = g.GetComponent<Rigidbody>().velocity;
                Vector3 vnew3 = new Vector3(v3.x, v3.y, v3.z + calcvelocity(amount, g));
                g.GetComponent<Rigidbody>().velocity = vnew3;

                return;
            }
            if (type == 6)
            {

                if (c.energy < Mathf.Abs(amount))
                {
                    if (c.energy > .03)
                    {
                        amount = c.energy;
                    }
                    else
                    {
                        if (c.energy > .01)
                        {
                            c.energy = c.energy - .01f;
                            giveback(g, .01f);
                        }
                        else
                        {
                            giveback(g, c.energy);
                            c.energy = 0;
                        }
                        return;
                    }

                }
                giveback(g, Mathf.Abs(amount));
                c.energy = c.energy - Mathf.Abs(amount);
                // Mass changes by a signed amount * 3, while the cost is |amount|. For example,
                // mass 1 with an amount of 0.2 becomes 1.6, and the scale is set to 5.5; nothing
                // here shrinks it back.
                g.GetComponent<Rigidbody>().mass = g.GetComponent<Rigidbody>().mass + amount * 3;
                if (g.GetComponent<Rigidbody>().mass > 1)
                {
                    g.GetComponent<Rigidbody>().transform.localScale = new Vector3(5.5f, 5.5f, 5.5f);
                }



                float per = (Mathf.Abs(g.GetComponent<Rigidbody>().mass - 1) / 2);
                if (per > 1)
                { per = 1; }
                // per 0 gives (1, 1, 0) and per 1 gives (200/255, 0, 1); mass 1.6 gives per 0.3.
                Color color = new Color((255f - 55f * per) / 255f, (255f - 255f * per) / 255f, (0f + 255f * per) / 255f, 1f);
                MeshRenderer r = g.GetComponent<MeshRenderer>();
                Material material = new Material(Shader.Find("Standard"));
                r.material.CopyPropertiesFromMaterial(material);
                material.color = color;
                Destroy(r.material);
                r.material = material;
                return;
            }
            if (type == 7)//wall
            {
                if (c.energy < Mathf.Abs(amount))
                {
                    if (c.energy > .03)
                    {
                        amount = c.energy;
                    }
                    else
                    {
                        if (c.energy > .01)
                        {
                            c.energy = c.energy - .01f;
                            giveback(g, .01f);
                        }
                        else
                        {
                            giveback(g, c.energy);
                            c.energy = 0;
                        }
                        return;
                    }

                }
                giveback(g, Mathf.Abs(amount));
                c.energy = c.energy - Mathf.Abs(amount);
                // A negative amount still costs |amount| and lowers the wall.
                c.wall = c.wall + amount;
            }

        }
        /// <summary>
        /// Finds data through the cell object's lightscript if needed and returns e as plain
        /// energy.
        /// </summary>
        public void giveback(GameObject g, float e)
        {
            lightscript lits = g.GetComponent<lightscript>();
            if (lits.dh == null) { lits.dat = GameObject.Find("data"); lits.dh = lits.dat.GetComponent<data>(); }
            lits.dh.give(0, 0, e);
        }


        /// <summary>
        /// These yields match the 3 and 5 weights that data uses for alpha and beta.
        /// </summary>
        public float burnreturnalpha(float a)
        {
            return a * 3;
        }
        public float burnreturnbeta(float a)
        {
            return a * 5;
        }
        /// <summary>
        /// Treats e as kinetic energy, v = sqrt(2e / mass), scaled by 10 with its sign kept. For
        /// example, e of 0.5 with mass 1 gives 10, and e of -0.5 gives -10.
        /// </summary>
        public float calcvelocity(float e,GameObject gg)
        {
            float mass = gg.GetComponent<Rigidbody>().mass;
            
            float vfloat;
            if (e > 0)
            {
                vfloat = Mathf.Sqrt(e * 2f / mass) * 10f;
            }
            else
            {
                vfloat = -Mathf.Sqrt(-e * 2f / mass) * 10f;
            }
            return vfloat;
        }
    }


}
