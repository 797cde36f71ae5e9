/*
 * Per-frame debug line drawer reached through a lazily created singleton. Callers queue vectors or
 * points with DrawVector and DrawPoint. Update draws everything in the queue with Debug.DrawLine
 * and then empties both lists. Each request is therefore visible for one frame only and must be
 * submitted again every frame to stay on screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugDrawer : MonoBehaviour
{
	private class VectorAndPosition
	{
		public Vector3 position;
		public Vector3 vector;
		public Color color;

		public VectorAndPosition(Vector3 _position,Vector3 _vector,Color _color)
		{
			position = _position;
			vector = _vector;
			color = _color;
		}
	}

	private class Point
	{
		public Vector3 position;
		public Color color;
		
		public Point(Vector3 _position,Color _color)
		{
			position = _position;
			color = _color;
		}
	}

	private List<VectorAndPosition> vectors;
	private List<Point> points;

	private static DebugDrawer instance = null;

	/// <summary>
	/// The lists are created in the constructor, which runs when AddComponent builds the component,
	/// so they exist before any Draw call.
	/// </summary>
	private DebugDrawer()
	{
		vectors = new List<VectorAndPosition>();
		points = new List<Point>();
	}

	public static DebugDrawer Instance
	{
		get
		{
			if(instance == null)
			{
				// On first access, a new GameObject is spawned to host the drawer, and later calls
				// reuse it.
				instance = new GameObject().AddComponent<DebugDrawer>();
			}
			
			return instance;
		}
	}

	void Update ()
	{
		for(int i = 0; i < vectors.Count; i++)
		{
			Debug.DrawLine(vectors[i].position,vectors[i].position + vectors[i].vector,vectors[i].color);
		}

		for(int i = 0; i < points.Count; i++)
		{
			// Each point is drawn as a cross of three 0.2-unit segments, one along each axis. For
			// example, a point at (1,2,3) gets a vertical segment from y 1.9 to 2.1.
			Debug.DrawLine(new Vector3(points[i].position.x,points[i].position.y-0.1f,points[i].position.z),new Vector3(points[i].position.x,points[i].position.y+0.1f,points[i].position.z),points[i].color);
			Debug.DrawLine(new Vector3(points[i].position.x-0.1f,points[i].position.y,points[i].position.z),new Vector3(points[i].position.x+0.1f,points[i].position.y,points[i].position.z),points[i].color);
			Debug.DrawLine(new Vector3(points[i].position.x,points[i].position.y,points[i].position.z-0.1f),new Vector3(points[i].position.x,points[i].position.y,points[i].position.z+0.1f),points[i].color);
		}

		// Clearing after drawing is what limits each request to one frame.
		vectors.Clear();
		points.Clear();
	}
	
	public void DrawVector(Vector3 _position,Vector3 _vector,Color _color)
	{
		vectors.Add(new VectorAndPosition(_position,_vector,_color));
	}

	public void DrawPoint(Vector3 _position,Color _color)
	{
		points.Add(new Point(_position,_color));
	}
}
