using UnityEngine;
using System;
using System.IO;
using System.Linq;

/// <summary>
/// Colour histogram of a painting: 8 levels per RGB channel, 512 bins of pixel counts. A .hist file
/// is the bin counts as text, separated by spaces.
/// </summary>
public class HistogramEvaluator {
	const int Levels = 8;

	public static string histSavePath { get { return Application.persistentDataPath + "/hist"; } }

	public static string defaultHistSavePath { get { return Application.streamingAssetsPath + "/hist"; } }

	int[] bins;

	/// <summary>
	/// The file this histogram is stored in; part of equality, so the painting just stored is told
	/// apart from an earlier file holding the same bins.
	/// </summary>
	string fileName;

	HistogramEvaluator(int[] bins, string path) {
		this.bins = bins;
		fileName = Path.GetFileName(path);
	}

	/// <summary>
	/// Counts the pixels on the calling (main) thread and writes them to a new file under
	/// histSavePath.
	/// </summary>
	public static HistogramEvaluator Create(Texture2D source) {
		int[] bins = new int[Levels * Levels * Levels];
		foreach (Color c in source.GetPixels()) {
			bins[Level(c.r) * Levels * Levels + Level(c.g) * Levels + Level(c.b)]++;
		}

		string path = histSavePath + "/" + Guid.NewGuid().ToString("N") + ".hist";
		File.WriteAllText(path, string.Join(" ", bins));
		return new HistogramEvaluator(bins, path);
	}

	public static HistogramEvaluator Create(string path) {
		int[] bins = File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
		return new HistogramEvaluator(bins, path);
	}

	static int Level(float channel) {
		return Mathf.Clamp((int)(channel * Levels), 0, Levels - 1);
	}

	/// <summary>
	/// Half the L1 distance of the normalised histograms: 0 for the same colour shares, 1 when no
	/// colour is shared.
	/// </summary>
	public float EvaluateSameness(HistogramEvaluator other) {
		float total = Mathf.Max(bins.Sum(), 1);
		float otherTotal = Mathf.Max(other.bins.Sum(), 1);
		float distance = 0;
		for (int i = 0; i < bins.Length; i++) {
			distance += Mathf.Abs(bins[i] / total - other.bins[i] / otherTotal);
		}
		return Mathf.Clamp01(distance / 2);
	}

	public override bool Equals(object obj) {
		HistogramEvaluator other = obj as HistogramEvaluator;
		return other != null && other.fileName == fileName && other.bins.SequenceEqual(bins);
	}

	public override int GetHashCode() {
		return fileName.GetHashCode();
	}
}
