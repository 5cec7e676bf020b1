/*
 * Measures brush strokes for a painting. UpdateStroke receives each new brush position and starts
 * a stroke on the first call after Clear or DumpStroke. Movement counts only once it reaches
 * RequiredDistance from the last counted point. DumpStroke ends the stroke, and CalculateResults
 * turns all strokes into a count, a velocity, and a median length and time. Serialize and the
 * SerializedStrokeRecord constructor copy the whole state out and back in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StrokeRecorder
{
    /// <summary>
    /// nStrokes counts every stroke, including one still in progress.
    /// </summary>
    public struct StrokeResults
    {
        public float medianLength;
        public float medianTime;
        public float velocity;
        public int nStrokes;
    }

    private class Stroke
    {
        public Stroke()
        {
            time = 0;
            startTime = Time.time;
            distance = 0;
        }
        public Stroke(float time, float startTime, float distance)
        {
            this.time = time;
            this.startTime = startTime;
            this.distance = distance;
        }
        /// <summary>
        /// While a stroke is open, this sums the frame times of counted moves; Finish replaces it
        /// with the full time elapsed since startTime.
        /// </summary>
        public float time { get; private set; }
        public float startTime { get; private set; }

        public float distance { get; set; }

        public void Finish()
        {
            time = Time.time - startTime;
        }

        public void Add(float time, float distance)
        {
            this.time += time;
            this.distance += distance;
        }
    } 

    private List<Stroke> strokes = new List<Stroke>();
    private Stroke stroke = null;

    /// <summary>
    /// Minimum movement, in the units of the positions passed to UpdateStroke, before any distance
    /// is counted.
    /// </summary>
    public float RequiredDistance = 12.0f;

    private Vector3 previousControlPoint;
    private Vector3 currentControlPoint;

    public StrokeRecorder()
    {
    }

    public StrokeRecorder(SerializedStrokeRecord strokeRecord) 
    {
        this.RequiredDistance = strokeRecord.RequiredDistance;
        this.stroke = strokeRecord.stroke == null ? null : new Stroke(strokeRecord.stroke.time, strokeRecord.stroke.startTime, strokeRecord.stroke.distance);
        this.previousControlPoint = new Vector3()
        {
            x = strokeRecord.previousControlPoint.x,
            y = strokeRecord.previousControlPoint.y,
            z = strokeRecord.previousControlPoint.z
        };
        this.currentControlPoint = new Vector3()
        {
            x = strokeRecord.currentControlPoint.x,
            y = strokeRecord.currentControlPoint.y,
            z = strokeRecord.currentControlPoint.z
        };
        
        this.strokes = strokeRecord.strokes.Select(v => { 
            return new Stroke(v.time, v.startTime, v.distance);
        }).ToList();
        // The stroke in progress is the last one recorded: it is kept as that one, so it goes on
        // counting in the results.
        if (this.stroke != null)
            this.stroke = this.strokes[this.strokes.Count - 1];
    }

    public StrokeResults CalculateResults()
    {
        StrokeResults results = new StrokeResults();
        results.nStrokes = strokes.Count;
        if (strokes.Count > 0)
        {
            float totalDistance = 0;
            float totalTime = 0;
            foreach (Stroke stroke in strokes)
            {
                totalDistance += stroke.distance;
                totalTime += stroke.time;
            }
            // If every stroke has zero time, the float division gives infinity, or NaN when the
            // total distance is zero too.
            results.velocity = totalDistance / totalTime;
            // Sorting is done in place, so the list order changes after this call.
            strokes.Sort((x,y) => { return x.distance.CompareTo(y.distance); });
             // The median averages the two middle entries: with 4 strokes, indices 1 and 2 are
             // averaged; with 3 strokes, index 1 is used twice.
             results.medianLength = (strokes[(strokes.Count - 1) / 2].distance + strokes[Mathf.CeilToInt((strokes.Count - 1) / 2f)].distance) / 2;
            strokes.Sort((x, y) => { return x.time.CompareTo(y.time); });
            results.medianTime = (strokes[(strokes.Count - 1) / 2].time + strokes[Mathf.CeilToInt((strokes.Count - 1) / 2f)].time) / 2;
        }
        else
        {
            results.medianLength = 0;
            results.medianTime = 0;
        }
        return results;
    }

    public void UpdateStroke(Vector3 newPos)
    {
        currentControlPoint = newPos;
        // The first position of a stroke starts it and becomes its reference point, so it adds no
        // distance.
        if (stroke == null)
        {
            stroke = new Stroke();
            strokes.Add(stroke);
            previousControlPoint = currentControlPoint;
        }
        float dist = Vector3.Distance(currentControlPoint, previousControlPoint);
        // Smaller moves are not lost, because the reference point stays put: three straight steps
        // of 5 with the default 12 add one move of 15.
        if (dist >= RequiredDistance)
        {
            // Only the current frame's deltaTime is added, so frames without a counted move add no
            // time.
            stroke.Add(Time.deltaTime, dist);
            previousControlPoint = currentControlPoint;
        }
    }

    public void Clear()
    {
        // Removes the strokes but keeps the control points and RequiredDistance.
        strokes.Clear();
        stroke = null;
    }

    public void DumpStroke()
    {
        if (stroke != null)
        {
            // Stores the time elapsed since the stroke began; with no open stroke, the call only
            // resets the points.
            stroke.Finish();
            stroke = null;
        }
        currentControlPoint = new Vector3(0,0,0);
        previousControlPoint = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Copies every field, including the open stroke, so the SerializedStrokeRecord constructor can
    /// rebuild the recorder.
    /// </summary>
    public SerializedStrokeRecord Serialize()
    {
        return new SerializedStrokeRecord()
        {
            previousControlPoint = new SerializedVector()
            {
                x = this.previousControlPoint.x,
                y = this.previousControlPoint.y,
                z = this.previousControlPoint.z
            },
            currentControlPoint = new SerializedVector()
            {
                x = this.currentControlPoint.x,
                y = this.currentControlPoint.y,
                z = this.currentControlPoint.z
            },
            RequiredDistance = this.RequiredDistance,
            stroke = this.stroke == null ? null : new SerializedStrokeRecord.SerializedStroke() {
                distance = this.stroke.distance,
                startTime = this.stroke.startTime,
                time = this.stroke.time
            },
            strokes = this.strokes.Select(v => { 
                return new SerializedStrokeRecord.SerializedStroke() {
                    distance = v.distance,
                    startTime = v.startTime,
                    time = v.time
                };
            }).ToArray()
        };
    }
}
