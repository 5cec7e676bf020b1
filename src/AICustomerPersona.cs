/*
 * Holds a customer's faction, budget and excitement, and evaluates paintings with a Lua script run
 * through MoonSharp. Start builds the interpreter in a fixed order: helper tables, an empty
 * criteria table and the addCriteria binding, then the language-specific script file, then the
 * shared evaluatePainting function, and finally the script's initialize. EvaluatePainting passes a
 * painting's score to that Lua function and scales the returned bid by fame.
 */
using System;
using System.Linq;
using System.IO;
using UnityEngine;
using MoonSharp.Interpreter;

[AddComponentMenu("")]
public class AICustomerPersona : MonoBehaviour {
	public enum Faction { None, Hipster, Punk, Mats, Minimalist, Expressionist, Designer, Aristocrat, End }

	public Faction faction, parentFaction;
	[SerializeField] public Sprite authorImage;
	[TooltipAttribute("Maximum amount of money this customer is able to spend")]
	public int budget = 20;
	[TooltipAttribute("Base fame gain is 0.05 (max fame is 1)")]
	public float fameGainFactor = 1;
	public string paintEvalScriptName = "StrokePleb.lua";
	public AnimationCurve famePriceCurve = new AnimationCurve () { keys = new Keyframe[] {
			new Keyframe () { value = 1f, time = 0 },
			new Keyframe () { value = 2f, time = 1 },
	} };
	public string scriptPath {
		get {
			// The script path is the streaming assets folder, then CES, then the current
			// translation key, then the file name.
			return Application.streamingAssetsPath + "/CES/" + TranslationStore.Instance.currentKey + "/" + paintEvalScriptName;
		}
	}
	public float excitement {
		get; set;
	}

	Script paintingEvalScript;

	void Start ()
	{
		
		excitement = UnityEngine.Random.Range( 0.8f, 1.4f );
		paintingEvalScript = new Script();
		Table randomLib = new Table(paintingEvalScript);
		// intrange maps to the int overload, whose upper bound is exclusive; that is why the Lua
		// code passes #t+1 to pick any of 1..#t.
		randomLib["range"] = (Func<float, float, float>)UnityEngine.Random.Range;
		randomLib["intrange"] = (Func<int, int, int>)UnityEngine.Random.Range;
		paintingEvalScript.Globals["random"] = randomLib;

		Table sysLib = new Table (paintingEvalScript);
		sysLib["log"] = (Action<string>)Debug.Log;
		paintingEvalScript.Globals["sys"] = sysLib;

        // criteria must exist before the script file runs, because AddCriteria appends to it with
        // table.insert.
        paintingEvalScript.DoString("criteria = {}");

		paintingEvalScript.Globals["addCriteria"] = (Action<string, string[] >)AddCriteria;

		paintingEvalScript.DoString(File.ReadAllText(scriptPath));
		// A criterion whose func returns true counts as a failure, and any failure means no
		// purchase and a bid of 0. Otherwise bid = basePrice × (1 + average valueFunc / (0.1 ×
		// count)): two criteria averaging 0.3 give 2.5 times the base price. The loaded script
		// must define bidDialogue and onEvaluatePainting, which returns the final result.
		paintingEvalScript.DoString(
			@"
                function evaluatePainting(score)
                    local failed = {}
                    local bidBonus = 0
                    for i = 1, #criteria, 1 do
                        sys.log('evaluating criteria' .. i)
                        if criteria[i].func(score) then
                            failed[#failed + 1] = criteria[i].dialogues[random.intrange(1, #criteria[i].dialogues+1)]
                        end
                        sys.log('eval complete')
                        bidBonus = bidBonus + criteria[i].valueFunc(score)
                    end
                    bidBonus = bidBonus / #criteria
                    local res = {}
                    if #failed > 0 then
                        res[""buying""] = false
                        res[""dialogue""] = failed[random.intrange(1, #failed+1)]
                        res[""bid""] = 0
                        res[""bidBonus""] = 0
                        res[""fameGain""] = 0
                    else
                        res[""buying""] = true
                        res[""dialogue""] = bidDialogue[random.intrange(1, #bidDialogue+1)]
                        res[""bid""] = score.basePrice * ( 1 + bidBonus / (#criteria * 0.1))
                        res[""bidBonus""] = bidBonus
                        res[""fameGain""] = 0.05
                    end

                    return onEvaluatePainting(score, res)
                end"
        );

        // PaintingScore is registered before initialize runs, so a score can be passed into Lua as
        // userdata.
        UserData.RegisterType<PaintingScore>(InteropAccessMode.Default);
		paintingEvalScript.Call (paintingEvalScript.Globals["initialize"]);
	}

    void Update() {
        if(!Application.isPlaying) {
        }
    }

    /// <summary>
    /// Turns a Lua condition into a failure test and a closeness score. " not " is removed, the
    /// text is split on and/or, and each comparison becomes the absolute difference of its two
    /// sides, averaged over the parts. For example, "score.originality &lt; 0.5" with originality
    /// 0.8 scores 0.3.
    /// </summary>
    void AddCriteria(string criteria, string[] dialogues) {
        string[] parts = criteria.Replace(" not ", string.Empty).Split(new string[]{" and ", " or ", "&&", "||"}, System.StringSplitOptions.RemoveEmptyEntries).Select(v =>
            "math.abs("+ v.Replace("<=", "-")
            .Replace(">=", "-")
            .Replace("==", "-")
            .Replace("<", "-")
            .Replace(">", "-") + ")"
        ).ToArray();
        string partialFunc = "function(score) return ("+string.Join(" + ", parts)+") / " + parts.Count() + " end";
        string func = "function(score) return "+criteria+" end";
        string dialogueblock = "{ "+string.Join(", ", dialogues.Select(v => '"' + v + '"').ToArray())+" }";
        paintingEvalScript.DoString("table.insert(criteria, { func = "+func+", valueFunc = "+partialFunc+", dialogues = "+dialogueblock+" })");
    }

    public EvaluationResult EvaluatePainting(Painting painting) {
        PaintingScore score = painting.score;
        // fame is set as a Lua global on every call, so scripts see this faction's current value.
        paintingEvalScript.Globals["fame"] = Player.Instance.GetFame(faction);
        DynValue res =  paintingEvalScript.Call(paintingEvalScript.Globals["evaluatePainting"], score);

        Debug.Log(res.Table["bid"]);

        // The Lua bid is multiplied by famePriceCurve at the faction's fame and truncated to int:
        // with the default curve, a bid of 100 at fame 0.5 becomes 150.
        return new EvaluationResult {
            buying =  (bool)res.Table["buying"],
            dialogue = (string)res.Table["dialogue"],
            bid = (int)(res.Table.Get("bid").Number * famePriceCurve.Evaluate(Player.Instance.GetFame(faction))),
            fameGain = (float)res.Table.Get("fameGain").Number
        };
    }

    /// <summary>
    /// C# form of the Lua result table; bid is already scaled by fame.
    /// </summary>
    public struct EvaluationResult {
        public bool buying;
        public string dialogue;
        public int bid;
        public float fameGain;
    }
}
