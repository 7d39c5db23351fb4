using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a ribbon mesh between the base and tip transforms over recent frames, smoothed with a
/// Catmull-Rom spline.
/// </summary>
public class WeaponTrailController : MonoBehaviour
{
	private class TrailPoint
	{
		public float _lifeTime;

		public Vector3 _basePosition;
		public Vector3 _tipPosition;
	}

	// POINTS
	public Transform _basePoint;
	public Transform _tipPoint;

	// APPEARANCE
	public Material _trailEffectMaterial;
	public float _lifeTime = 0.3f;
	public float _interpolationDistance = 0.05f;

	private List<TrailPoint> _pointList;
	private List<TrailPoint> _interpolatedPointList;

	private Mesh _myMesh;
	private MeshFilter _myMeshFilter;

	private GameObject _trailGameObject;

	private bool _emit = true;
	private bool _isPlaying = true;

	private Material[] _trailMaterial;
	
	void Awake()
	{
		// CREATE a new GAMEOBJECT that will has MESHFILTER,  MESH COMPONENT
		_trailGameObject = new GameObject("WeaponTrail");

		_myMeshFilter = _trailGameObject.AddComponent<MeshFilter>();
		_myMesh = new Mesh();

		_trailGameObject.AddComponent<MeshRenderer>();

		// makes the new OBJ the CHILD OF the PARENT OBJ
		_trailGameObject.transform.parent = transform;
		
		_myMeshFilter.mesh = _myMesh;
		// Uses whatever material is assigned at Awake. Later changes go through
		// SetTrailEffectMaterial.
		_trailGameObject.renderer.material = _trailEffectMaterial;
		
		_pointList = new List<TrailPoint>();
		_interpolatedPointList = new List<TrailPoint>();
	}

	public void TrailEffectOn(bool turnOn)
	{
		// START the Trail Effect
		if(turnOn)
		{
			_emit = true;
			_isPlaying = true;
		}
		// STOP the Trail Effect
		else
		{
			// Stops sampling new positions on the next frames but leaves _isPlaying on until
			// LateUpdate has drained it.
			_emit = false;

			_pointList.Clear();
		}
	}

	// OVERLOADING that gets the parameter (for COMPATIBILITY)
	public void TrailEffectOn(float duration)
	{
		// The duration is ignored; this just starts the trail.
		TrailEffectOn(true);
	}

	public void SetTrailEffectLifeTime(float lifeTime)
	{
	}

	public void SetTrailEffectMaterial(Material material)
	{
		_trailEffectMaterial = material;
		_trailGameObject.renderer.material = _trailEffectMaterial;
	}
	
	void LateUpdate()
	{
		// PREVENT the TRAIL EFFECT from being INFLUENCED from the PARENT POSITION & ROTATION
		_trailGameObject.transform.position = Vector3.zero;
		// The mesh is built from world positions, so the holder must stay at the identity
		// transform or the vertices would be offset twice.
		_trailGameObject.transform.rotation = Quaternion.identity;

		// REGISTER a POINT when PLAYING
		if(_isPlaying)
		{
			TrailPoint point = new TrailPoint();
			point._basePosition = _basePoint.position;
			point._tipPosition = _tipPoint.position;

			// CHECK whether the TRAIL is still EMITTING
			if(_emit == false)
			{
				// SET the LIFETIME SAME the LIFETIME of the PREVIOUS POINT
				if(_pointList.Count > 0)
				{
					// While not emitting, a new point copies the age of the newest one, so it
					// expires along with the rest.
					point._lifeTime = _pointList[0]._lifeTime;
				}
				// when there is no POINT PREVIOUSLY
				else
				{
					// With no points left, the point gets an age above any normal lifetime so it
					// is dropped this frame, and playback ends.
					point._lifeTime = 100f;
					_isPlaying = false;
				}
			}
			else
			{
				point._lifeTime = 0f;
			}

			// INSERT the POINT in the FIRST PLACE of the LIST
			_pointList.Insert(0, point);
		}

		_myMesh.Clear();

		// UPDATE LIFETIME OF the POINT
		for(int i = 0; i < _pointList.Count; ++i)
		{
			TrailPoint point = _pointList[i];

			if(point._lifeTime > _lifeTime)
			{
				// Removing shifts the next point down, so the index steps back to avoid skipping
				// it.
				_pointList.Remove(point);
				i--;
				continue;
			}
			else
			{
				point._lifeTime += Time.deltaTime;
			}
		}

		// POINT INTERPOLATION
		PointInterpolation();

		// SET VERTICES
		Vector3[] verticesArray = new Vector3[_interpolatedPointList.Count * 2];
		for(int i = 0; i < _interpolatedPointList.Count; ++i)
		{
			TrailPoint point = _interpolatedPointList[i];

			verticesArray[i * 2] = point._basePosition;
			verticesArray[i * 2 + 1] = point._tipPosition;
		}
		_myMesh.vertices = verticesArray;

		// SET UV & Color
		Vector2[] UVs = new Vector2[verticesArray.Length];
		Color[] colors = new Color[verticesArray.Length];
		
		for(int i = 0; i < UVs.Length; ++i)
		{
			// U runs from 0 to 1 along the trail and V is 0 at the base and 1 at the tip. For
			// example, with 4 pairs (8 vertices) the pairs get u values of 0, 1/3, 2/3 and 1.
			UVs[i].x = 0f + (float)(i/2) * (1f/(( float)verticesArray.Length/2-1));
			UVs[i].y = 0f + (float)(i%2);

			colors[i] = Color.white;
		}
		_myMesh.colors = colors;
		_myMesh.uv = UVs;

		// SET TRIANGLE INDEX
		int triangleVerticesCount = (verticesArray.Length - 2) * 3;
		if(triangleVerticesCount > 0)
		{
			int[] indices = new int[triangleVerticesCount * 3];
			for(int i = 0; i < verticesArray.Length - 2; ++i)
			{
				// GENERATE a TRIANGLE
				indices[i * 3] = i;
				indices[i * 3 + 1] = i + 1;
				indices[i * 3 + 2] = i + 2;
			}
			_myMesh.triangles = indices;
		}

		_myMeshFilter.mesh = _myMesh;
	}

	/// <summary>
	/// INTERPOLATE a POINT
	/// </summary>
	private void PointInterpolation()
	{
		// Each segment from p2 to p3 is split into steps about _interpolationDistance apart,
		// measured on the base points, with at least one step. The end points are clamped at both
		// ends of the list.
		_interpolatedPointList.Clear();
		
		int pointCount = _pointList.Count;
		
		if(pointCount >= 2)
		{
			for(int i = 0; i < pointCount; ++i)
			{
				TrailPoint p1 = new TrailPoint();
				TrailPoint p2 = new TrailPoint();
				TrailPoint p3 = new TrailPoint();
				TrailPoint p4 = new TrailPoint();
				
				// SET VALUE
				
				// for p1
				if(i - 2 < 0)	// when index of looping attempt to call wrong index
				{
					p1._basePosition = _pointList[0]._basePosition;
					p1._tipPosition = _pointList[0]._tipPosition;
					p1._lifeTime = _pointList[0]._lifeTime;
				}
				else	// for normal
				{
					p1._basePosition = _pointList[i - 2]._basePosition;
					p1._tipPosition = _pointList[i - 2]._tipPosition;
					p1._lifeTime = _pointList[i - 2]._lifeTime;
				}
				
				// for p2
				if(i - 1 < 0)	// when index of looping attempt to call wrong index
				{
					p2._basePosition = _pointList[i]._basePosition;
					p2._tipPosition = _pointList[i]._tipPosition;
					p2._lifeTime = _pointList[i]._lifeTime;
				}
				else	// for normal
				{
					p2._basePosition = _pointList[i - 1]._basePosition;
					p2._tipPosition = _pointList[i - 1]._tipPosition;
					p2._lifeTime = _pointList[i - 1]._lifeTime;
				}
				
				// for p3
				p3._basePosition = _pointList[i]._basePosition;
				p3._tipPosition = _pointList[i]._tipPosition;
				p3._lifeTime = _pointList[i]._lifeTime;
				
				// for p4
				if(i + 1 == pointCount)	// when next point of last point, there is no p4
				{
					p4._basePosition = _pointList[i]._basePosition;
					p4._tipPosition = _pointList[i]._tipPosition;
					p4._lifeTime = _pointList[i]._lifeTime;
				}
				else
				{
					p4._basePosition = _pointList[i + 1]._basePosition;
					p4._tipPosition = _pointList[i + 1]._tipPosition;
					p4._lifeTime = _pointList[i + 1]._lifeTime;
				}
				float distance = Vector3.Distance(p3._basePosition, p2._basePosition);
				
				// DEVIDE with INTERPOLATION DISTANCE
				int interpolationCount = (int)(distance / _interpolationDistance);
				if(interpolationCount == 0)
				{
					interpolationCount = 1;
				}
				
				for(int j = 0; j < interpolationCount; ++j)
				{
					TrailPoint point = new TrailPoint();
					// t stays below 1, so p3 itself is emitted as the first sample of the next
					// segment.
					float t = (1.0f / interpolationCount) * j;
					
					point._basePosition = CatmullRomSplineVector3(p1._basePosition, p2._basePosition, p3._basePosition, p4._basePosition, t);
					point._tipPosition = CatmullRomSplineVector3(p1._tipPosition, p2._tipPosition, p3._tipPosition, p4._tipPosition, t);
					point._lifeTime = Mathf.Lerp(p2._lifeTime, p3._lifeTime, t);
					
					_interpolatedPointList.Add(point);
				}
			}
		}
		else	// when there is NOT enough POINT for INTERPOLATION
		{
			for(int i = 0; i < pointCount; ++i)
			{
				_interpolatedPointList.Add(_pointList[i]);
			}
		}
	}

	/// <summary>
	/// CATMULL-ROM SPINE INTERPOLATION
	/// </summary>
	/// <returns>The rom spline float.</returns>
	/// <param name="p0">P0.</param>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="p3">P3.</param>
	/// <param name="t">Iteration Value from 0 ~ 1</param>
	public float CatmullRomSplineFloat(float p0, float p1, float p2, float p3, float t)
	{
		// Uniform Catmull-Rom: at t=0 it returns p1, and at t=1 it returns p2.
		return 0.5f * ((2.0f * p1) + (-p0 + p2) * t + (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * (t * t) + (-p0 + 3.0f * p1 - 3.0f * p2 + p3) * (t * t * t));
	}
	
	public Vector3 CatmullRomSplineVector3(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3, float t)
	{
		Vector3 pos = new Vector3();
		pos.x = CatmullRomSplineFloat(v0.x, v1.x, v2.x, v3.x, t); 
		pos.y = CatmullRomSplineFloat(v0.y, v1.y, v2.y, v3.y, t); 
		pos.z = CatmullRomSplineFloat(v0.z, v1.z, v2.z, v3.z, t); 
		
		return pos;
	}
}
