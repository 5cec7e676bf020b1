using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class EvaluationTests : GameTest
{
    static readonly Color Red = Color.red, Blue = Color.blue;

    // Evaluates a finished canvas of these pixels (rows of w) as the easel's Finish does, and waits for the worker.
    static PaintingScore Evaluate(Color[] pixels, int w, params Color[] used)
    {
        var tex = new Texture2D(w, pixels.Length / w);
        tex.SetPixels(pixels);
        tex.Apply();
        var painting = Painting.Create(new Mesh());
        painting.colorsUsed.AddRange(used);
        painting.StartEvaluation(tex, new StrokeRecorder());
        for (int i = 0; i < 300 && !painting.score.valid; i++) Thread.Sleep(10);
        Assert.True(painting.score.valid);
        return painting.score;
    }

    [Fact]
    public void OriginalityIsTheLeastDifferenceFromEarlierPaintingsLeavingOutItsOwnHistogram()
    {
        var red = Enumerable.Repeat(Red, 16).ToArray();
        // Only the shipped white canvas to compare with: its own, just stored histogram is left out.
        Assert.Equal(1f, Evaluate(red, 4).originality);
        Assert.Equal(0f, Evaluate(red, 4).originality);
        var half = Enumerable.Repeat(Red, 8).Concat(Enumerable.Repeat(Blue, 8)).ToArray();
        Assert.Equal(0.5f, Evaluate(half, 4).originality, 4);
    }

    [Fact]
    public void ColourIslandsAndSharesCountThePixelsByTheirNearestUsedColour()
    {
        var darkRed = new Color(0.7f, 0.1f, 0.2f);
        var pixels = new[] { Red, Blue, darkRed, Blue, Blue, Blue, Red, Blue, Red };
        var score = Evaluate(pixels, 3, Red, Blue, Color.green);
        Assert.Equal(5f / CanvasEvaluator.MaxColorIslands, score.colorComplexity, 5);
        Assert.Equal(new[] { 4f / 9, 5f / 9, 0f }, score.colorDominance);
        Assert.Equal(0f, Evaluate(pixels, 3).colorComplexity);
    }

    [Fact]
    public void StrokeResultsCountStrokesAndGiveVelocityAndMedians()
    {
        Assert.Equal(0f, new StrokeRecorder().CalculateResults().medianLength);
        var record = new StrokeRecorder();
        // Each point a tenth of a second after the last; moves under RequiredDistance (12) are not counted.
        foreach (var stroke in new[] { new[] { 0, 5, 30 }, new[] { 0, 100 }, new[] { 0 } })
        {
            foreach (int x in stroke)
            {
                record.UpdateStroke(new Vector3(x, 0, 0));
                EngineHost.Step(0.1f);
            }
            record.DumpStroke();
        }
        var results = record.CalculateResults();
        Assert.Equal(3, results.nStrokes);
        Assert.Equal(130f / 0.6f, results.velocity, 1);
        Assert.Equal(30f, results.medianLength);
        Assert.Equal(0.2f, results.medianTime, 4);
    }
}
