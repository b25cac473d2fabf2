/*
 * Spins the current ring holder each frame by per-axis angles that RingInformation computes from
 * curves. LoadData resets each axis and picks its curve, and nothing turns until it has been
 * called.
 */
using UnityEngine;
using AFramework;

public class SpinManager : ManualSingletonMono<SpinManager> 
{
    RingInformation mRingData;

    GameObject mRotateObj;

    public void LoadData(GameObject rotateObj, RingInformation ringData)
    {
        mRotateObj = rotateObj;
        mRingData = ringData;

        mRingData.XAxis.ResetRuntimeInfo();
        mRingData.YAxis.ResetRuntimeInfo();
        mRingData.ZAxis.ResetRuntimeInfo();

        mRingData.XAxis.ChoseRotateCurve();
        mRingData.YAxis.ChoseRotateCurve();
        mRingData.ZAxis.ChoseRotateCurve();
    }

    void Update()
    {
        if(mRotateObj == null) return;

        float dt = Time.deltaTime;

        // Rotate works in local space by default, so these are degrees added per frame around the
        // holder's own axes.
        mRotateObj.transform.Rotate(new Vector3(mRingData.XAxis.UpdateValue(dt) , 
            mRingData.YAxis.UpdateValue(dt), 
            mRingData.ZAxis.UpdateValue(dt)));    
    }
}
