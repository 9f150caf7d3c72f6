/*
 * Level configuration assets: a level lists rings, each made of a shape plus one rotation driver
 * per axis. RotateCurveInfo turns editor-set curves into a rotation value. UpdateValue advances a
 * clock and samples the current curve, and once past that curve's last key it picks another curve
 * and may flip the sign. Its curve index, clock and sign are runtime state that ResetRuntimeInfo
 * clears.
 */
using UnityEngine;

public enum LockType
{
    None,
    Reward,
    Stage,
    LevelRequirement,
    PlayDate,
}

[System.Serializable]
public class RotateCurveInfo
{
    [SerializeField] private AnimationCurve[]   _RotateCurves;

    /// <summary>
    /// Runtime state, not serialized: the curve currently playing and the time into it.
    /// </summary>
    private int             mRotateIndex = 0;
    private float           mRotateCurrentTime;

    [SerializeField] private bool               _ChangeDirection = true;
    [SerializeField] private BehaviorOption     _RotateBehavior = BehaviorOption.Random;

    /// <summary>
    /// Sign of +1 or -1 multiplied into every sampled value, starting at -1.
    /// </summary>
    private int             mDirection = -1;

    public bool ChangeDirection { get { return _ChangeDirection; } }
    public BehaviorOption RotateBehavior { get { return _RotateBehavior; } }
    public AnimationCurve[] RotateCurves { get { return _RotateCurves; } }

    public void ResetRuntimeInfo()
    {
        mRotateIndex = 0;
        mRotateCurrentTime = 0f;
        mDirection = -1;
    }

    public void ChoseRotateCurve()
    {
        switch (RotateBehavior)
        {
            case BehaviorOption.LineNear:
                // LineNear steps through the curves in order and wraps, so with 3 curves index 2
                // goes back to 0.
                mRotateIndex = (mRotateIndex + 1) % RotateCurves.Length;
                  break;

            case BehaviorOption.Random:
                mRotateIndex = Random.Range(0, RotateCurves.Length);
                break;

            default:
                Debug.LogError("Not support behavior");
                break;
        }

        mRotateCurrentTime = 0f;
        if(ChangeDirection)
        {
            // Random.Range gives 0 to 99, and 65 to 99 flips the sign, so each switch reverses
            // direction with 35% odds.
            mDirection *= Random.Range(0, 100) >= 65 ? -1 : 1;
        }
        else
        {
            mDirection = -1;
        }
    }

    public float UpdateValue(float deltaTime)
    {
        // A null or empty curve list gives zero rotation.
        if(_RotateCurves == null ||
           _RotateCurves.Length <= 0)
        {
            return 0f;
        }

        mRotateCurrentTime += deltaTime;
        float returnValue = RotateCurves[mRotateIndex].Evaluate(mRotateCurrentTime);

        // The value is sampled before switching, so the frame that ends a curve still returns that
        // curve's value, and the new curve starts from time zero on the next call.
        if (RotateCurves[mRotateIndex].keys[RotateCurves[mRotateIndex].length-1].time < mRotateCurrentTime)
        {
            ChoseRotateCurve();
        }

        return returnValue * mDirection;
    }
}

[System.Serializable]
public class RingInformation
{
    [SerializeField] private RingShapeData  _RingShape;

    [Header("Rotate Info")]
    [SerializeField] private RotateCurveInfo  _Z_Axis;
    [SerializeField] private RotateCurveInfo  _X_Axis;
    [SerializeField] private RotateCurveInfo  _Y_Axis;

    public RingShapeData ShapeData { get { return _RingShape; } }
    public void SetShape(RingShapeData newShape) { _RingShape = newShape; }
    public RotateCurveInfo XAxis { get { return _X_Axis; } }
    public RotateCurveInfo YAxis { get { return _Y_Axis; } }
    public RotateCurveInfo ZAxis { get { return _Z_Axis; } }
}

[System.Serializable]
[CreateAssetMenu(menuName = ("ScriptableObject/LevelConfigData"))]
public class LevelConfigData : ScriptableObject {
    [SerializeField] private RingInformation[]      _RingData;
    [SerializeField] private PrimitivePlus.PrimitivePlusType  _ParticleMeshType = PrimitivePlus.PrimitivePlusType.Cube;

    public RingInformation[] RingData { get { return _RingData; } }
    public PrimitivePlus.PrimitivePlusType ParticleMeshType { get { return _ParticleMeshType; } }

    public void CheckData()
    {
        Debug.LogError("TODO");
    }
}
