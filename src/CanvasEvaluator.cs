/*
 * Scores a painting on a background thread. The constructor builds a histogram and a color
 * evaluator from the source texture on the calling thread. The thread then loads the saved .hist
 * files from two folders and rates originality against them. It also converts color islands, color
 * shares and stroke statistics into 0–1 ratings. A static semaphore keeps histogram creation and
 * the folder scan from overlapping across evaluators, and evaluationScore returns an invalid
 * placeholder until the thread finishes.
 */
using UnityEngine;
using System.Linq;
using System.Threading;
using System;
using System.IO;

public class CanvasEvaluator {
	/// <summary>
	/// Island count that maps to a full complexity rating: 40 islands gives 0.4, and 150 clamps to
	/// 1.
	/// </summary>
	public const int MaxColorIslands = 100;
	public PaintingScore evaluationScore {
		get {
			// finished is set only after every evalScore field is written, so readers see the
			// placeholder until the worker is done.
			return finished ? evalScore : preEvalScore;
		}
	}

	/// <summary>
	/// volatile so the main thread sees the worker thread's write to this flag.
	/// </summary>
	volatile bool finished = false;

	PaintingScore preEvalScore;

	PaintingScore evalScore;

	/// <summary>
	/// Shared by every instance with one permit; it is held around HistogramEvaluator.Create in the
	/// constructor and around the .hist folder scan in EvaluateAsync.
	/// </summary>
	static Semaphore histAccess = new Semaphore(1, 1);

	HistogramEvaluator histogram;

	ColorEvaluator colorComplexity;

	StrokeRecorder strokeRecord;

	Color[] colorsUsed;

	Texture2D sourceTex;

	Thread thread;

	Action<PaintingScore> onThreadComplete;

	string defaultHistSavePath;

	string histSavePath;

	/// <summary>
	/// Runs on the caller's thread, so the texture-based evaluators are built before any thread
	/// exists; the thread is only created here, and StartEvaluation starts it.
	/// </summary>
	private CanvasEvaluator(Painting painting, Texture2D source, StrokeRecorder strokeRecord, Color[] colorsUsed, Action<PaintingScore> onEvaluationComplete) {
		histAccess.WaitOne();
		histogram = HistogramEvaluator.Create(source);
		histAccess.Release();

		sourceTex = source;
		colorComplexity = ColorEvaluator.Create(source);
		this.strokeRecord = strokeRecord;
		this.colorsUsed = colorsUsed;

		onThreadComplete = onEvaluationComplete;

		thread = new Thread(new ThreadStart(EvaluateAsync));

		// Both scores carry timeSpent, but only evalScore is marked valid.
		preEvalScore = new PaintingScore() { name = string.Empty, valid = false, timeSpent = painting.timeSpent };
		evalScore = new PaintingScore() { name = string.Empty, valid = true, timeSpent = painting.timeSpent };

		// The save paths are copied into fields so the worker thread reads them from this
		// instance.
		histSavePath = HistogramEvaluator.histSavePath;
		defaultHistSavePath = HistogramEvaluator.defaultHistSavePath;
	}

	private CanvasEvaluator(PaintingScore score) {
		evalScore = score;
		finished = true;
	}

	public static CanvasEvaluator StartEvaluation(Painting painting, Texture2D source, StrokeRecorder strokeRecord, Color[] colorsUsed, Action<PaintingScore> onEvaluationComplete) {
		// The folder must exist before the worker calls Directory.GetFiles on it.
		if (!Directory.Exists(HistogramEvaluator.histSavePath)) {
			Directory.CreateDirectory(HistogramEvaluator.histSavePath);
		}

		CanvasEvaluator evaluator = new CanvasEvaluator(painting, source, strokeRecord, colorsUsed, onEvaluationComplete);
		evaluator.thread.Start();
		return evaluator;
	}

	/// <summary>
	/// Has no thread or evaluators; evaluationScore returns the given score at once.
	/// </summary>
	public static CanvasEvaluator CreateFromStored(PaintingScore score) {
		return new CanvasEvaluator(score);
	}

	void EvaluateAsync() {
		histAccess.WaitOne();
		HistogramEvaluator[] prevHistograms;
		// Released even when a folder or file fails to read, so later evaluations do not block.
		try {
			string[] histogramPaths = Directory.GetFiles(histSavePath, "*.hist");
			histogramPaths = histogramPaths.Concat(Directory.GetFiles(defaultHistSavePath, "*.hist")).ToArray();
			prevHistograms = histogramPaths
				.Select(v => HistogramEvaluator.Create(v))
				.ToArray();
		} finally {
			histAccess.Release();
		}

		// Histograms equal to this painting's own are excluded so it is not compared with itself;
		// the lowest sameness over the rest becomes originality.
		evalScore.originality = 
			Mathf.Min(
				prevHistograms.Where(hist => hist.Equals(histogram) == false)
				.Select(hist => histogram.EvaluateSameness(hist))
				.ToArray()
			);

		ColorEvaluator.EvaluationResult colors = colorComplexity.EvaluteColors(colorsUsed);

		evalScore.colorComplexity = Mathf.Clamp01((float)colors.colorIslands / MaxColorIslands);
		// Each color's share of the total quantity: quantities 3 and 1 give 0.75 and 0.25.
		evalScore.colorDominance = colors.colorQuantity.Select(v => (float)v / colors.colorQuantity.Sum()).ToArray();

		StrokeRecorder.StrokeResults strokeResults = strokeRecord.CalculateResults();

		// Each stroke statistic is divided by a fixed ceiling and clamped to 0..1: a median length
		// of 500 gives 0.5, and 2000 gives 1.
		evalScore.brushLength = Mathf.Clamp01(strokeResults.medianLength / 1000);
		evalScore.brushTime = Mathf.Clamp01(strokeResults.medianTime / 4);
		evalScore.brushStrokes = Mathf.Clamp01((float)strokeResults.nStrokes / 50);
		evalScore.brushVelocity = Mathf.Clamp01(strokeResults.velocity / 13000);

		// A timeSpent of 30 gives a base price of 20.
		evalScore.basePrice = evalScore.timeSpent / 1.5f;

		// Set before the callback, so a callback that reads evaluationScore gets the final score.
		finished = true;

		// Runs on the worker thread, not Unity's main thread.
		onThreadComplete.Invoke(evalScore);
	}

	/// <summary>
	/// Deletes only the .hist files in histSavePath, not those in the default folder; any exception
	/// ends the loop and is swallowed.
	/// </summary>
	public static void ClearHistograms() {
		try {
			if (Directory.Exists(HistogramEvaluator.histSavePath)) {
				string[] histPaths = Directory.GetFiles(HistogramEvaluator.histSavePath, "*.hist");
				foreach (string histPath in histPaths) {
					File.Delete(histPath);
				}
			}
		} catch (Exception) {

		}
	}
}
