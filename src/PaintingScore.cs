using System;

/// <summary>
/// A painting's name and evaluation, filled in by CanvasEvaluator and kept in the save file. Lua
/// scripts read the fields, so the type registers itself with MoonSharp on first use (a critic may
/// read a score before any customer script has registered it).
/// </summary>
[Serializable]
public class PaintingScore
{
    public string name;
    public bool valid;
    public float timeSpent;
    public float originality;
    public float colorComplexity;
    public float[] colorDominance;
    public float brushLength;
    public float brushTime;
    public float brushStrokes;
    public float brushVelocity;
    public float basePrice;
    public float complementaryColor;

    static PaintingScore()
    {
        MoonSharp.Interpreter.UserData.RegisterType<PaintingScore>();
    }
}
