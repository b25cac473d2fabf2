/*
 * Asset describing a ring's block layout: a holder rotation plus parallel per-block arrays of
 * position, scale, rotation, primitive type, material and break material, all replaced at once by
 * SetData. Readers index the arrays by block number, with BlockCount taken from the position
 * array.
 */
using UnityEngine;
using System;

/// <summary>
/// A block's colour. Each value but Invalid has a material under ConfigMaterial/; Invalid means none.
/// </summary>
public enum eBlockMaterial
{
    Cube,
    RedDead,
    Invalid
}

[Serializable]
public class RingShapeData : ScriptableObject {
    [SerializeField]
    private Vector3 _HolderRotation;

    [SerializeField]
    private Vector3[] _BlockPosition;

    [SerializeField]
    private Vector3[] _BlockScale;

    [SerializeField]
    private Vector3[] _BlockRotation;

    [SerializeField]
    private PrimitivePlus.PrimitivePlusType[] _BlockType;

    [SerializeField]
    private eBlockMaterial[] _BlockMaterial;

    [SerializeField]
    private eBlockMaterial[] _BreakMaterial;

    public Vector3 GetHolderRotation()
    {
        return _HolderRotation;
    }

    /// <summary>
    /// No bounds check here; the position, scale, rotation and type arrays each need at least
    /// BlockCount entries.
    /// </summary>
    public Vector3 GetBlockPosition(int index)
    {
        return _BlockPosition[index];
    }

    public Vector3 GetBlockScale(int index)
    {
        return _BlockScale[index];
    }

    public Vector3 GetBlockRotation(int index)
    {
        return _BlockRotation[index];
    }

    public PrimitivePlus.PrimitivePlusType GetBlockType(int index)
    {
        return _BlockType[index];
    }

    public eBlockMaterial GetBlockMaterial(int index)
    {
        // Missing or short material data falls back to Cube, e.g. index 3 with a two-entry array
        // yields Cube.
        return _BlockMaterial != null && _BlockMaterial.Length > index ? _BlockMaterial[index] : eBlockMaterial.Cube;
    }

    public eBlockMaterial GetBreakMaterial(int index)
    {
        // Falls back to Invalid in the same cases.
        return _BreakMaterial != null && _BreakMaterial.Length > index ? _BreakMaterial[index] : eBlockMaterial.Invalid;
    }

    public int BlockCount
    {
        get
        {
            return _BlockPosition.Length;
        }
    }

    public void SetData(Vector3 holderRotation, Vector3[] posData, Vector3[] scaleData, Vector3[] rotationData, PrimitivePlus.PrimitivePlusType[] typeData, eBlockMaterial[] materialData, eBlockMaterial[] breakMaterialData)
    {
        _HolderRotation = holderRotation;
        // Arrays are stored as given, not copied, so later changes to them by the caller show up
        // here.
        _BlockPosition = posData;
        _BlockScale = scaleData;
        _BlockRotation = rotationData;
        _BlockType = typeData;
        _BlockMaterial = materialData;
        _BreakMaterial = breakMaterialData;
    }
}
