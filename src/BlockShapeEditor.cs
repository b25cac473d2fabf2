/*
 * Loads a block's mesh from Resources/Meshes and its material from Resources/ConfigMaterial, each
 * found by the name of its enum value. It applies them on Awake and again when the matching
 * inspector field changes, keeping the last applied values to detect changes.
 */
using UnityEngine;
using PrimitivePlus;

public class BlockShapeEditor : MonoBehaviour
{
	MeshFilter mMeshFilter;

	public PrimitivePlusType ShapeType = PrimitivePlusType.Cube;
	public eBlockMaterial ColorName = eBlockMaterial.Cube;
	public eBlockMaterial BreakColorName = eBlockMaterial.Invalid;

	PrimitivePlusType mCurrentType = PrimitivePlusType.Plane;
	eBlockMaterial mCurrentColor = eBlockMaterial.Cube;
	eBlockMaterial mCurrentBreakColor = eBlockMaterial.Invalid;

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
			// The mesh swap is deferred by 0.1 seconds through Invoke, while colour changes are
			// applied at once.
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
		GetComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("ConfigMaterial/" + mCurrentColor.ToString());
	}

	void UpdateBreakColor()
	{
		mCurrentBreakColor = BreakColorName;
	}
}
