using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pixels are copied on the main thread by Create; EvaluteColors only reads the copy, so it can run
/// on the worker thread.
/// </summary>
public class ColorEvaluator {
	public struct EvaluationResult {
		public int colorIslands;
		public int[] colorQuantity;
	}

	Color[] pixels;
	int width;
	int height;

	public static ColorEvaluator Create(Texture2D source) {
		return new ColorEvaluator() { pixels = source.GetPixels(), width = source.width, height = source.height };
	}

	/// <summary>
	/// Each pixel takes the nearest used colour (RGB distance); colorQuantity counts the pixels of each
	/// used colour and colorIslands the 4-connected areas of one colour. No colours used gives no
	/// islands.
	/// </summary>
	public EvaluationResult EvaluteColors(Color[] colorsUsed) {
		EvaluationResult result = new EvaluationResult() { colorQuantity = new int[colorsUsed.Length] };
		if (colorsUsed.Length == 0) {
			return result;
		}

		int[] nearest = new int[pixels.Length];
		for (int p = 0; p < pixels.Length; p++) {
			float best = float.MaxValue;
			for (int i = 0; i < colorsUsed.Length; i++) {
				float dr = pixels[p].r - colorsUsed[i].r, dg = pixels[p].g - colorsUsed[i].g, db = pixels[p].b - colorsUsed[i].b;
				float d = dr * dr + dg * dg + db * db;
				if (d < best) {
					best = d;
					nearest[p] = i;
				}
			}
			result.colorQuantity[nearest[p]]++;
		}

		// Iterative flood fill: each unvisited pixel starts a new island that is grown through its
		// same-coloured neighbours.
		bool[] visited = new bool[pixels.Length];
		Stack<int> open = new Stack<int>();
		for (int start = 0; start < pixels.Length; start++) {
			if (visited[start]) {
				continue;
			}
			result.colorIslands++;
			visited[start] = true;
			open.Push(start);
			while (open.Count > 0) {
				int p = open.Pop();
				int x = p % width, y = p / width;
				if (x > 0) Visit(p - 1, nearest[start], nearest, visited, open);
				if (x < width - 1) Visit(p + 1, nearest[start], nearest, visited, open);
				if (y > 0) Visit(p - width, nearest[start], nearest, visited, open);
				if (y < height - 1) Visit(p + width, nearest[start], nearest, visited, open);
			}
		}
		return result;
	}

	static void Visit(int p, int color, int[] nearest, bool[] visited, Stack<int> open) {
		if (!visited[p] && nearest[p] == color) {
			visited[p] = true;
			open.Push(p);
		}
	}
}
