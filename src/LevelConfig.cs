/*
 * Level configuration assets: each level asset holds a list of rings plus a particle mesh type,
 * and each ring pairs a block-shape asset with rotation curves for the X, Y and Z axes.
 * RotateCurveInfo also keeps runtime state for one axis: UpdateValue advances a timer through the
 * current curve and returns the curve value signed by a direction, and once the curve's last key
 * is passed it calls ChoseRotateCurve to pick the next curve, restart the timer and maybe flip
 * direction. ResetRuntimeInfo returns that state to the first curve.
 */
using UnityEngine;
using System;

/// <summary>
/// How the next rotate curve is chosen: the next one in order, or one at random.
/// </summary>
public enum BehaviorOption
{
    LineNear,
    Random
}


[Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/LevelConfigData")]
public class LevelConfigData : ScriptableObject
{
    [SerializeField]
    private RingInformation[] _RingData;

    [SerializeField]
    private PrimitivePlus.PrimitivePlusType _ParticleMeshType = PrimitivePlus.PrimitivePlusType.Cube;

    public RingInformation[] RingData {
        get {
            return _RingData;
        }
    }

    public PrimitivePlus.PrimitivePlusType ParticleMeshType
    {
        get
        {
            return _ParticleMeshType;
        }
    }

    public void CheckData()
    {
        Debug.LogError("TODO");
    }
}

[Serializable]
public class RingInformation
{
    [SerializeField]
    private RingShapeData _RingShape;

    [Header("Rotate Info")]
    [SerializeField]
    private RotateCurveInfo _Z_Axis;

    [SerializeField]
    private RotateCurveInfo _X_Axis;

    [SerializeField]
    private RotateCurveInfo _Y_Axis;

    public RingShapeData ShapeData {
        get {
            return _RingShape;
        }
    }

    public void SetShape(RingShapeData newShape)
    {
        _RingShape = newShape;
    }

    public RotateCurveInfo XAxis
    {
        get
        {
            return _X_Axis;
        }
    }

    public RotateCurveInfo YAxis
    {
        get
        {
            return _Y_Axis;
        }
    }

    public RotateCurveInfo ZAxis
    {
        get
        {
            return _Z_Axis;
        }
    }
}

[Serializable]
public class RotateCurveInfo
{
    [SerializeField]
    private bool _ChangeDirection = true;

    [SerializeField]
    private BehaviorOption _RotateBehavior = BehaviorOption.Random;

    [SerializeField]
    private AnimationCurve[] _RotateCurves;

    /// <summary>
    /// These fields are not serialized, so they start at their defaults on each load; a direction
    /// of -1 negates curve values by default.
    /// </summary>
    private int mRotateIndex;
    private float mRotateCurrentTime;
    private int mDirection = -1;

    public bool ChangeDirection
    {
        get
        {
            return _ChangeDirection;
        }
    }

    public BehaviorOption RotateBehavior
    {
        get
        {
            return _RotateBehavior;
        }
    }

    public AnimationCurve[] RotateCurves
    {
        get
        {
            return _RotateCurves;
        }
    }

    public void ResetRuntimeInfo()
    {
        mRotateIndex = 0;
        mRotateCurrentTime = 0;
        mDirection = -1;
    }

    public void ChoseRotateCurve()
    {
        switch (RotateBehavior)
        {
            case BehaviorOption.LineNear:
                // Steps to the next curve and wraps, e.g. index 2 of 3 curves goes to 0.
                mRotateIndex = (mRotateIndex + 1) % RotateCurves.Length;
                break;

            case BehaviorOption.Random:
                mRotateIndex = UnityEngine.Random.Range(0, RotateCurves.Length);
                break;

            default:
            Debug.LogError("Not support behavior");
            break;
        }
        mRotateCurrentTime = 0;
        if(ChangeDirection)
        {
            // Keeps the current sign with 65% odds and flips it with 35%, so the rotation sense
            // persists more often than not.
            mDirection = mDirection * (UnityEngine.Random.Range(0, 100) < 65 ? 1 : -1);
        }
        else
        {
            mDirection = -1;
        }
    }

    public float UpdateValue(float deltaTime)
    {
        if(_RotateCurves == null || _RotateCurves.Length <= 0)
        {
            return 0.0f;
        }

        mRotateCurrentTime += deltaTime;
        var returnValue = RotateCurves[mRotateIndex].Evaluate(mRotateCurrentTime);
        // The curve ends at its last key's time; once the timer passes it, this frame still
        // returns the old curve's value before switching.
        if (RotateCurves[mRotateIndex].keys[RotateCurves[mRotateIndex].length - 1].time < mRotateCurrentTime)
        {
            ChoseRotateCurve();
        }
        return returnValue * mDirection;
    }
}
