/*
 * Tracks two need values per customer that grow with the distance to registered source transforms,
 * and keeps a lazily created scene-wide manager that holds registered advertisers and customers.
 * Customers and advertisers enter the manager's lists only through the Register calls, and nothing
 * shown removes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIInterestCustomer
{
    /// <summary>
    /// Index i of needs pairs with index i of sources; both arrays get two slots in the
    /// constructor.
    /// </summary>
    public float[] needs;
    public List<Transform>[] sources;
    public Transform source;

    public AIInterestCustomer()
    {
        needs = new float[2];
        sources = new List<Transform>[2];

        for(int i = 0; i < needs.Length; ++i)
        {
            needs[i] = 0;
            sources[i] = new List<Transform>();
        }
    }

    /// <summary>
    /// For each need, adds the distance from every source in its list to source, so the values only
    /// grow across calls; source must be set first.
    /// </summary>
    public void TickInterest()
    {
        for(int i = 0; i < needs.Length; ++i)
        {
            for(int j = 0; j < sources[i].Count; ++j)
            {
                needs[i] += Vector3.Distance(sources[i][j].position, source.position);
            }
        }
    }
}

[AddComponentMenu("")]
public class AIInterestManager : MonoBehaviour
{
    public static AIInterestManager inst
    {
        get
        {
            if(!_inst)
            {
                GameObject managerObject = new GameObject("AI Interest Manager");
                _inst = managerObject.AddComponent<AIInterestManager>();
            }

            return _inst;
        }
    }
    private static AIInterestManager _inst;

    private List<AIInterestAdvertiser> advertisers;
    private List<AIInterestCustomer> customers;

    public AIInterestManager()
    {
        advertisers = new List<AIInterestAdvertiser>();
        customers = new List<AIInterestCustomer>();
    }

    public void RegisterAdvertiser(AIInterestAdvertiser advertiser)
    {
        advertisers.Add(advertiser);
    }

    public void RegisterCustomer(AIInterestCustomer customer)
    {
        customers.Add(customer);
    }

    void Update()
    {
        for(int i = 0; i < 2; ++i)
        {
            foreach(AIInterestAdvertiser adv in advertisers.FindAll(x => ((int)x.needs & (1 << i)) == (int)x.needs))
            {

            }
        }
    }
}
