using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A canvas in the world: its mesh shows source, and its score comes from its CanvasEvaluator. A
/// painting without an evaluator (still on the easel) has a score marked invalid.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class Painting : MonoBehaviour {
	public Texture2D source;

	/// <summary>
	/// Seconds spent painting it; grown by the easel panel while a session runs.
	/// </summary>
	public float timeSpent;

	/// <summary>
	/// Colours chosen while painting it, in order; handed to the evaluator.
	/// </summary>
	public List<Color> colorsUsed = new List<Color>();

	CanvasEvaluator evaluator;

	public PaintingScore score {
		get {
			return evaluator != null ? evaluator.evaluationScore : new PaintingScore() { name = string.Empty, valid = false, timeSpent = timeSpent };
		}
	}

	/// <summary>
	/// A blank white canvas.
	/// </summary>
	public static Painting Create(Mesh mesh) {
		Texture2D blank = new Texture2D(1, 1);
		blank.SetPixel(0, 0, Color.white);
		blank.Apply();
		return Create(mesh, blank, "Painting");
	}

	/// <summary>
	/// A painting already evaluated, e.g. from the save; its score is valid at once.
	/// </summary>
	public static Painting Create(Mesh mesh, Texture2D source, PaintingScore score) {
		Painting painting = Create(mesh, source, score.name);
		painting.timeSpent = score.timeSpent;
		painting.evaluator = CanvasEvaluator.CreateFromStored(score);
		return painting;
	}

	static Painting Create(Mesh mesh, Texture2D source, string name) {
		GameObject obj = new GameObject(name);
		obj.AddComponent<MeshFilter>().mesh = mesh;
		MeshRenderer meshRenderer = obj.AddComponent<MeshRenderer>();
		meshRenderer.material = new Material(Shader.Find("Standard"));
		meshRenderer.material.mainTexture = source;
		Painting painting = obj.AddComponent<Painting>();
		painting.source = source;
		return painting;
	}

	/// <summary>
	/// Replaces the image with the finished canvas and scores it on a worker thread; score stays
	/// invalid until that ends.
	/// </summary>
	public void StartEvaluation(Texture2D canvas, StrokeRecorder strokeRecord) {
		Destroy(source);
		source = canvas;
		GetComponent<MeshRenderer>().material.mainTexture = source;
		evaluator = CanvasEvaluator.StartEvaluation(this, source, strokeRecord, colorsUsed.ToArray(),
			s => Debug.Log("Painting evaluated: originality " + s.originality + ", color complexity " + s.colorComplexity + ", brush strokes " + s.brushStrokes + ", base price " + s.basePrice));
	}

	/// <summary>
	/// Writes the image as a PNG under the player's data folder, named after the score.
	/// </summary>
	public void SaveToFile() {
		string fileName = string.IsNullOrEmpty(score.name) ? "Untitled" : score.name;
		foreach (char c in Path.GetInvalidFileNameChars()) {
			fileName = fileName.Replace(c, '_');
		}
		string folder = Application.persistentDataPath + "/paintings";
		Directory.CreateDirectory(folder);
		string path = folder + "/" + fileName + ".png";
		File.WriteAllBytes(path, source.EncodeToPNG());
		Debug.Log("Painting saved to " + path);
	}
}
