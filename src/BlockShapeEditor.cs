/*
 * Keeps a block's mesh and shared material in step with the inspector's shape and color choices,
 * loading assets from Resources folders named after the enum values.
 */
using PrimitivePlus;
using UnityEngine;
using DG.Tweening;

public class BlockShapeEditor : MonoBehaviour
{
    public PrimitivePlusType ShapeType = PrimitivePlusType.Cube;
    public eBlockMaterial ColorName = eBlockMaterial.Cube;
    public eBlockMaterial BreakColorName = eBlockMaterial.Invalid;

    /// <summary>
    /// Starts as Plane rather than the Cube default, so the first OnValidate comparison finds a
    /// change and loads the mesh.
    /// </summary>
    private PrimitivePlusType mCurrentType = PrimitivePlusType.Plane;
    private eBlockMaterial mCurrentColor = eBlockMaterial.Cube;
    private eBlockMaterial mCurrentBreakColor = eBlockMaterial.Invalid;
    private MeshFilter mMeshFilter;

    void Awake()
    {
        UpdateShape();
        UpdateColor();
        UpdateBreakColor();
    }

    void OnValidate()
    {
        if (mCurrentType != ShapeType)
        {
            // The mesh swap is deferred by 0.1 seconds through Invoke instead of running inside
            // OnValidate.
            Invoke("UpdateShape", 0.1f);
        }

        if (mCurrentColor != ColorName)
        {
            UpdateColor();
        }

        if (mCurrentBreakColor != BreakColorName)
        {
            UpdateBreakColor();
        }
    }

    void UpdateShape()
    {
        mCurrentType = ShapeType;
        GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>("Meshes/" + ShapeType.ToString());
    }

    void UpdateColor()
    {
        mCurrentColor = ColorName;
        // For example, eBlockMaterial.Cube loads ConfigMaterial/Cube, and assigning sharedMaterial
        // avoids a per-renderer material copy.
        GetComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("ConfigMaterial/" + mCurrentColor.ToString());
    }

    void UpdateBreakColor()
    {
        mCurrentBreakColor = BreakColorName;
    }
}
