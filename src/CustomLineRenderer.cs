/*
 * Builds a flat line as a triangle-strip mesh. Callers size it with SetVertexCount, then set each
 * point's position, width and color; the setters only mark the mesh dirty. The mesh is rebuilt
 * lazily in UpdateMesh, at Start and before each render, so many setter calls in one frame cost
 * one rebuild. Every point gets two vertices, one on each side of the line, and the index buffer
 * sets the order in which they are strung into the strip.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CustomLineRenderer : MonoBehaviour, IPoolable
{
	Mesh mesh;
	int[] indices;
	Vector2[] uvs;
	List<CustomLineVertex> points;
	/// <summary>
	/// Every setter sets this and a rebuild clears it; while it is false, UpdateMesh leaves the
	/// mesh as it is.
	/// </summary>
	bool isDirty = false;
	/// <summary>
	/// SetStartEndWidth remembers its start width here so SetLineWidth can skip the loop when asked
	/// for that same width.
	/// </summary>
	float startLineWidth;

	void Awake()
	{
		mesh = new Mesh();
		points = new List<CustomLineVertex>();
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}

	void Start()
	{
		UpdateMesh(Camera.main);
	}

	void OnWillRenderObject()
	{
		UpdateMesh(Camera.current);
	}
	
	/// <summary>
	/// Wraps forward around the points: with 5 points, index 4 gives 0.
	/// </summary>
	int GetNextIndex(int i)
	{
		return (++i >= points.Count) ? (i - points.Count) : i;
	}

	/// <summary>
	/// Wraps backward: with 5 points, index 0 gives 4.
	/// </summary>
	int GetPreviousIndex(int i)
	{
		return (--i < 0) ? (i + points.Count) : i;
	}

	void UpdateMesh(Camera aCamera)
	{
		if (isDirty)
		{
			// Side offsets come from crossing each segment with world up, so they lie in the
			// horizontal plane; up is also written as every vertex normal.
			var tangent = Vector3.up;
			var vertices = mesh.vertices;
			var normals = mesh.normals;
			var colors = mesh.colors;

			Vector3 previousNormal = Vector3.zero;
			for (int i = 0; i < points.Count - 1; ++i)
			{
				Vector3 segment = points[i + 1].position - points[i].position;
				Vector3 normal = Vector3.Cross(segment, tangent).normalized;
				
				// Averages this segment's side direction with the previous one to bevel the joint.
				// At point 0 previousNormal is zero, so only this segment's normal is used. A
				// width of 2 gives an offset of length 1 on each side.
				Vector3 sideOffset = (previousNormal + normal).normalized * points[i].width / 2f;
				vertices[i * 2]     = points[i].position - sideOffset;
				vertices[i * 2 + 1] = points[i].position + sideOffset;
				
				normals[i * 2] = normals[i * 2 + 1] = tangent;
				colors[i * 2] = colors[i * 2 + 1] = points[i].color;
				
				// The last point has no outgoing segment, so the final iteration places it with
				// the last segment's normal alone, without averaging.
				if (i == points.Count - 2)
				{
					vertices[i * 2 + 2] = points[i + 1].position - normal * points[i + 1].width / 2f;
					vertices[i * 2 + 3] = points[i + 1].position + normal * points[i + 1].width / 2f;
					normals[i * 2 + 2] = normals[i * 2 + 3] = tangent;
					colors[i * 2 + 2] = colors[i * 2 + 3] = points[i + 1].color;
				}
				
				previousNormal = normal;
			}
	        
			mesh.vertices = vertices;
			mesh.normals = normals;
			mesh.colors = colors;
			mesh.uv = uvs;
			mesh.SetTriangleStrip(indices, 0);
			// Large fixed bounds centered on the origin keep the renderer visible without
			// recomputing bounds from the vertices.
			mesh.bounds = new Bounds(Vector3.zero, new Vector3(1000, 1000, 1000));
			isDirty = false;
		}
	}
	
	public int VertexCount
	{
		get { return points.Count; }
	}

	public void SetVertexCount(int aCount)
	{
		// Each point uses two vertices, so 32767 points give 65534 vertices.
		aCount = Mathf.Clamp(aCount, 0, 32767); // because mesh can only handle 65535 vertices
		if (points.Count > aCount)
		{
			points.RemoveRange(aCount, points.Count - aCount);
		}
		while (points.Count < aCount)
		{
			points.Add(new CustomLineVertex());
		}
		// New arrays reset every vertex to zero. The mesh is rebuilt only after a setter marks it
		// dirty again.
		mesh.vertices = new Vector3[points.Count * 2];
		mesh.normals = new Vector3[points.Count * 2];
		mesh.colors = new Color[points.Count * 2];
		indices = new int[points.Count * 2];
		uvs = new Vector2[points.Count * 2];
		for (int i = 0; i < points.Count; ++i)
		{
			// The default strip order is 0, 1, 2, 3 and so on, pairing both sides of each point in
			// list order.
			indices[i * 2] = i * 2;
			indices[i * 2 + 1] = i * 2 + 1;
			// U runs from 0 at the first point to 1 at the last, and V is 0 on one side and 1 on
			// the other; with 5 points, point 2 gets u 0.5.
			uvs[i * 2] = uvs[i * 2 + 1] = new Vector2((float)i / (points.Count - 1), 0);
			uvs[i * 2 + 1].y = 1;
		}
	}

	public void SetPosition(int aIndex, Vector3 aPosition)
	{
		// Out-of-range indices are ignored without a message, here and in SetWidth and SetColor.
		if (aIndex < 0 || aIndex >= points.Count)
		{
			return;
		}
		points[aIndex].position = aPosition;
		isDirty = true;
	}

	public void SetWidth(int aIndex, float aWidth)
	{
		if (aIndex < 0 || aIndex >= points.Count)
		{
			return;
		}
		points[aIndex].width = aWidth;
		isDirty = true;
	}
	
	public void SetColor(int aIndex, Color aColor)
	{
		if (aIndex < 0 || aIndex >= points.Count)
		{
			return;
		}
		points[aIndex].color = aColor;
		isDirty = true;
	}
	
	public void SetStartEndWidth(float aStartWidth, float aEndWidth)
	{
		for (int i = 0; i < points.Count; ++i)
		{
			// Widths are interpolated linearly by point index: with 3 points, start 1 and end 3
			// give 1, 2 and 3.
			points[i].width = Mathf.Lerp(aStartWidth, aEndWidth, (float)i / (points.Count - 1));
		}
		startLineWidth = aStartWidth;
		isDirty = true;
	}

	public void SetLineWidth(float width)
	{
		// Skips the update when width equals the start width last passed to SetStartEndWidth;
		// startLineWidth is not changed here.
		if (width != startLineWidth) {
			for (int i = 0; i < points.Count; ++i)
			{
				points[i].width = width;
			}
			isDirty = true;
		}
	}
	
	public void SetColor(Color aStart, Color aEnd)
	{
		for (int i = 0; i < points.Count; ++i)
		{
			// Colors blend linearly by index, with the same spacing as SetStartEndWidth.
			points[i].color = Color.Lerp(aStart, aEnd, (float)i / (points.Count - 1));
		}
		isDirty = true;
	}

	/// <summary>
	/// Rotates the strip order so it begins at the point after start, wraps around and ends at
	/// start: with 4 points and start 1, the strip visits points 2, 3, 0, 1.
	/// </summary>
	public void SetEndIndex(int start)
	{
		var next = GetNextIndex(start);
		for (int i = 0; i < points.Count; ++i)
		{
			indices[i * 2] = next * 2;
			indices[i * 2 + 1] = next * 2 + 1;
			next = GetNextIndex(next);
		}
		isDirty = true;
	}

	/// <summary>
	/// Reports the instance as available to IPoolable in every case.
	/// </summary>
	public bool IsAvailable()
	{
		return true;
	}
}
