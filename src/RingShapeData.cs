/*
 * Stores one ring's layout as parallel per-block arrays of position, scale, rotation, primitive
 * type and optional materials, plus a holder rotation. SetData replaces every array at once by
 * keeping the caller's array references. The getters read a single block by index.
 */
using UnityEngine;

/// <summary> The data container of ring shape </summary>
[System.Serializable]
public class RingShapeData : ScriptableObject
{
    [SerializeField] private Vector3            _HolderRotation;
    [SerializeField] private Vector3[]          _BlockPosition;
    [SerializeField] private Vector3[]          _BlockScale;
    [SerializeField] private Vector3[]          _BlockRotation;
    [SerializeField] private PrimitivePlus.PrimitivePlusType[]    _BlockType;
    [SerializeField] private eBlockMaterial[]   _BlockMaterial;
    [SerializeField] private eBlockMaterial[]   _BreakMaterial;

    public Vector3 GetHolderRotation() { return _HolderRotation; }
    public Vector3 GetBlockPosition(int index) { return _BlockPosition[index]; }
    public Vector3 GetBlockScale(int index) { return _BlockScale[index]; }
    public Vector3 GetBlockRotation(int index) { return _BlockRotation[index]; }
    public PrimitivePlus.PrimitivePlusType GetBlockType(int index) { return _BlockType[index]; }
    /// <summary>
    /// The material arrays may be missing or shorter than the others: a block past their end falls
    /// back to Cube, or to Invalid for the break material.
    /// </summary>
    public eBlockMaterial GetBlockMaterial(int index)
    {
        return (_BlockMaterial == null || _BlockMaterial.Length <= index) ? eBlockMaterial.Cube : _BlockMaterial[index];
    }
    public eBlockMaterial GetBreakMaterial(int index)
    {
        return (_BreakMaterial == null || _BreakMaterial.Length <= index) ? eBlockMaterial.Invalid : _BreakMaterial[index];
    }

    /// <summary>
    /// The count comes from the position array alone, so the scale, rotation and type arrays need
    /// at least as many entries or their getters throw.
    /// </summary>
    public int BlockCount { get { return _BlockPosition.Length; } }

    public void SetData(Vector3 holderRotation, Vector3[] posData, Vector3[] scaleData, Vector3[] rotationData, PrimitivePlus.PrimitivePlusType[] typeData, eBlockMaterial[] materialData, eBlockMaterial[] breakMaterialData)
    {
        _HolderRotation = holderRotation;
        _BlockPosition = posData;
        _BlockScale = scaleData;
        _BlockRotation = rotationData;
        _BlockType = typeData;
        _BlockMaterial = materialData;
        _BreakMaterial = breakMaterialData;
    }
}
