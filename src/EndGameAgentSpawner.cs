/*
 * Spawns end-scene characters in a repeating rotation. After a two-second delay it cycles through
 * a list of name patterns and, for each, picks a random stored agent whose name contains the
 * pattern. It strips that agent's regular customer and progression behaviour and gives it the
 * end-scene controller instead. Spawns are spaced by a random 5 to 15 seconds times the interval
 * setting, and clearing running stops the loop after the current full pass.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AIAgentStorage))]
public class EndGameAgentSpawner : MonoBehaviour
{
    [SerializeField]
    private Transform agentSpawnLocation;

    [Tooltip("Can be any agent ('Customers.Hipster.Benjamin', 'Special', 'Customer.Aristocrat')")]
    [SerializeField]
    private string[] agentSpawnOrder;

    [SerializeField]
    private float agentSpawnInterval = 1f;

    private AIAgentStorage storage;

    public bool running
    {
        get;
        set;
    }

    private void Start()
    {
        storage = GetComponent<AIAgentStorage>();
        StartCoroutine(SpawnAgentsSequence());
    }

    private IEnumerator SpawnAgentsSequence()
    {
        running = true;

        yield return new WaitForSeconds(2f);
        while (running)
        {
            var order = agentSpawnOrder;
            for(int i = 0; i < order.Length; i++)
            {
                string oName = order[i];
                // Substring match, so a short pattern matches every agent name containing it, and
                // random ordering picks among the matches.
                string name = storage.ListMatchingAgents((v => v.Contains(oName))).OrderBy(v => Random.Range(0.0f, 1.0f)).FirstOrDefault();
                if (name == null)
                {
                    Debug.Log("Agent mismatch in sequence");
                    // An unmatched entry is skipped after a frame, so a sequence that matches nothing
                    // never holds up the game.
                    yield return null;
                    continue;
                }
                var controller = CreateEndGameController(name);
                controller.transform.position = agentSpawnLocation.position;
                // With the default interval of 1 this waits 5 to 15 seconds. An interval of 0.5
                // gives 2.5 to 7.5.
                yield return new WaitForSeconds(Random.Range(5f, 15f)*agentSpawnInterval);
            }
        }
    }

    private EndGameAgentController CreateEndGameController(string name)
    {   
        var agent = storage.InstantiateAgent(name);
        // Removes the components that would otherwise drive the agent, leaving only the end-scene
        // controller. Unity carries out Destroy at the end of the frame.
        Destroy(agent.GetComponent<AICustomerController>());
        Destroy(agent.GetComponent<AICustomerPersona>());
        Destroy(agent.GetComponent<ProgressionAgentController>());
        // The end-scene controller fetches IdleSpotSelector in its Start and uses it immediately,
        // so the selector must be present.
        if(agent.GetComponent<IdleSpotSelector>() == null)
        {
            agent.AddComponent<IdleSpotSelector>();
        }
        return agent.gameObject.AddComponent<EndGameAgentController>();
    }
}
