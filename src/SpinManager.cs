/*
 * Spins the current ring holder every frame. LoadData stores the holder and its RingInformation,
 * then resets each of the three axes and picks a rotation curve for it. Update adds that frame's
 * per-axis values to the holder as a relative rotation. Nothing rotates until LoadData has been
 * called.
 */
using DG.Tweening;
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
        if (mRotateObj == null)
            return;

        float deltaTime = Time.deltaTime;
        mRotateObj.transform.Rotate(new Vector3(mRingData.XAxis.UpdateValue(deltaTime), mRingData.YAxis.UpdateValue(deltaTime), mRingData.ZAxis.UpdateValue(deltaTime)));
    }
}
