/*
 * Loads every AgentActionSystem prefab in the Resources folder "AIAgents" into a dictionary keyed
 * by asset name at Start. It then spawns copies by name and lists the names that pass a caller's
 * filter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("")]
public class AIAgentStorage : MonoBehaviour {
    private Dictionary<string,AgentActionSystem> prefabs = new Dictionary<string,AgentActionSystem>();

    void Start () {
        foreach (var obj in Resources.LoadAll<AgentActionSystem>("AIAgents")) {
            // Two assets with the same name make Dictionary.Add throw.
            prefabs.Add(obj.name, obj);
        }
    }

    public GameObject InstantiateAgent(string name) {
        var agent = Instantiate(prefabs[name]);
        agent.name = name;
        return agent.gameObject;
    }

    public string[] ListMatchingAgents(Predicate<string> predicate) {
        var query = prefabs.Where((agent) => (predicate(agent.Key)))
                           .Select((agent) => agent.Key);

        return query.ToArray();
    }
}
