/*
 * Builds one strip of the level from its renderer bounds. It fills the strip with props according
 * to its type and lays a grid of 2-unit cells over it. Start runs prop generation and then grid
 * creation once, guarded by generatedStuff. Static segments scatter or re-place props, Start
 * segments fill an inset area, Rails segments spawn one train, and Dynamic segments split their
 * points into lanes with start and end triggers. Grid lookups turn world positions into nodes and
 * pass to the previous or next linked segment past the first or last row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Segment : MonoBehaviour
{
	public enum SegmentType {Static = 0, Dynamic = 1, Rails = 2, Start = 3};


	public SegmentProp[] prop;
	/// <summary>
	/// A percent chance checked against a random roll for each candidate point. The integer rolls
	/// run 0–99, so a roll of 0 still passes when this is 0.
	/// </summary>
	public float propsDesnsity;
	public WarnSign warnSign;
	public LayerMask unwalkableMask;
	private Transform myTransform;

	public SegmentType segmentType;
	/// <summary>
	/// Indexed [column, row]. Row 0 lies at the +Z edge and higher rows step toward -Z.
	/// </summary>
	private Node[,] grid;
	public List<Vector3> innerBlocks = new List<Vector3>();
	public List<SegmentProp> propsObjects = new List<SegmentProp> ();
	public List<Lane> lanes = new List<Lane>();

	/// <summary>
	/// Yaw choices for static props. 180 is listed twice, so it is drawn twice as often as each of
	/// the other angles.
	/// </summary>
	private List<float> staticPropsAngles = new List<float> { 0, 90, -90, 180, 180};

	/// <summary>
	/// CreateGrid leaves this at the last column and row indices, not the counts; for example, a
	/// 10×20 grid gives (9,19). The lookups divide by these values.
	/// </summary>
	public Vector2 gridWorldSize;
	int gridSizeX;
	int gridSizeY;
	public Segment nextSegment;
	public Segment previousSegment;


	public Renderer mRenderer;

	private bool generatedStuff;

	/// <summary>
	/// Recomputed from the renderer bounds on every read. width and lenght are half extents, so
	/// bounds of 20 by 40 give 10 and 20. The anchors are the midpoints of the four bound edges at
	/// the centre's height.
	/// </summary>
	public segmentDimensions sD
	{
		get
		{
			Vector3 _size = mRenderer.bounds.size;
			Vector3 _top = mRenderer.bounds.center + new Vector3(0, 0, _size.z / 2);
			Vector3 _bottom = mRenderer.bounds.center - new Vector3(0, 0, _size.z / 2);
			Vector3 _right = mRenderer.bounds.center + new Vector3(_size.x / 2, 0, 0);
			Vector3 _left = mRenderer.bounds.center - new Vector3(_size.x / 2, 0, 0);
			float _width = (_right.x - _left.x) / 2;
			float _lenght = (_top.z - _bottom.z) / 2;
			return new segmentDimensions(_width, _lenght, new segmentPositons(_top, _left,_right ,_bottom));
		}
	}

	void Awake()
	{
		myTransform = GetComponent<Transform>();
	}

	void Start()
	{
		// Props are generated before the grid, so any prop collider on a layer in unwalkableMask
		// is already present when cells are tested.
		if (!generatedStuff)
		{ 
			GenerateSegmentProps();
			CreateGrid();

			generatedStuff = true;
		}
	}

	public void CreateGrid()
	{
		// One node per 2×2 cell: a half width of 10 gives 10 columns spanning the full 20 units.
		grid = new Node[Mathf.RoundToInt(sD.width),Mathf.RoundToInt(sD.lenght)];


		for (int x = 0; x < Mathf.RoundToInt(sD.width); x++)
		{
			for (int y = 0; y < Mathf.RoundToInt(sD.lenght); y++)
			{
				// Cell centres are offset from the top anchor: column x sits at -width+1+2x in X
				// and row y at -(1+2y) in Z. With width 10, column 0 is at -9 and column 9 at +9.
				Vector3 _worldPoint = sD.anchors.top + new Vector3(-sD.width + 1 + x * 2, 0, -y * 2 - 1);

				// A cell is walkable when no collider on unwalkableMask overlaps a radius-1 sphere
				// at its centre.
				bool _walkable = !Physics.CheckSphere(_worldPoint, 1, unwalkableMask);

				grid[x, y] = new Node(_walkable, _worldPoint, x, y);
				gridWorldSize = new Vector2(x, y);
			}
		}

		gridSizeX = Mathf.RoundToInt(gridWorldSize.x);
		gridSizeY = Mathf.RoundToInt(gridWorldSize.y);
	}

	public Node NodeFromWorldPosition(Vector3 worldPosition)
	{
		// Turns world X and Z into 0–1 fractions across the segment, relative to this transform,
		// with a 0.2 shift on X. For example, with the transform at x 0 and gridWorldSize.x 9,
		// world x 0 gives (0.1 + 4.5)/9 ≈ 0.51, which becomes column (int)(9 × 0.51) = 4.
		float _x = (((worldPosition.x + 0.2f) / 2) - (myTransform.position.x) / 2 + gridWorldSize.x / 2) / gridWorldSize.x;
		float _y = ((worldPosition.z / 2) - (myTransform.position.z) / 2 + gridWorldSize.y / 2) / gridWorldSize.y;

		Debug.Log("worldX:" + worldPosition.x + " worldY:" + worldPosition.y + " worldZ: " + worldPosition.z);
		Debug.Log("myTX:" + myTransform.position.x +" myTY:" + myTransform.position.y+ " myTZ: " + myTransform.position.z);
		Debug.Log("gridWSX:" + gridWorldSize.x + " gridWSY:" + gridWorldSize.y);


		_x = Mathf.Clamp01(_x);
		_y = Mathf.Clamp01(_y);
		// Flipped because row 0 is the +Z edge: a point at the far +Z end gives a fraction of 1,
		// which becomes 0 and maps to row 0.
		_y = 1 - _y;

		// The fractions are clamped and scaled by the last index, so the truncated results stay
		// within 0 to that last index.
		int _gridX = (int)(gridSizeX * _x);
		int _gridY = (int)(gridSizeY * _y);

		return grid[_gridX, _gridY];
	}

	/// <summary>
	/// Uses the same mapping as NodeFromWorldPosition, then returns the neighbour in the named
	/// direction. Any direction string other than the four handled returns grid[0,0].
	/// </summary>
	public Node ForwardNodeFromWorldPosition(Vector3 worldPosition, string direction)
	{
		float _x = (((worldPosition.x + 0.2f) / 2) - (myTransform.position.x) / 2 + gridWorldSize.x / 2) / gridWorldSize.x;
		float _y = ((worldPosition.z / 2) - (myTransform.position.z) / 2 + gridWorldSize.y / 2) / gridWorldSize.y;


		_x = Mathf.Clamp01(_x);
		_y = Mathf.Clamp01(_y);
		_y = 1 - _y;

		int _gridX = (int)(gridSizeX * _x);
		int _gridY = (int)(gridSizeY * _y);

		if (direction == "down")
		{
			if (_gridY == (grid.GetLength(1))-1)
			{
				// Past the last row going down, the previous segment's row 0 in the same column is
				// returned.
				return previousSegment.endXNode(_gridX);
			}
			else
			{
				return grid[_gridX, _gridY + 1];
			}
		}
		else if (direction == "up")
		{
			if (_gridY == 0)
			{
				// Past row 0 going up, the next segment's last row in the same column is returned.
				return nextSegment.startXNode(_gridX);
			}
			else
			{
				return grid[_gridX, _gridY - 1];
			}
		}
		else if (direction == "left")
		{
			return grid[_gridX - 1, _gridY];
		}
		else if (direction == "right")
		{
			return grid[_gridX + 1, _gridY];
		}

		return grid[0,0];
	}

	public Node startXNode(int x)
	{
		// The last row is the -Z edge of the grid.
		return grid[x, grid.GetLength(1)-1];
	}

	public Node endXNode(int x)
	{
		// Row 0 is the +Z edge of the grid.
		return grid[x, 0];
	}

	public void GenerateSegmentProps()
	{

		int[] movingDirections = new int[] { -90, 90 };
		// With integer bounds the upper limit is excluded, so this picks index 0 or 1, giving -90
		// or 90.
		var randomMovingDirection = movingDirections[Random.Range(0, movingDirections.Count())];

		innerBlocks.Clear();
		// The default candidates are every cell centre. The Start and Rails cases rebuild this
		// list below.
		innerBlocks = allSegmentPoints();

		if (prop != null)
		{
			GameObject propHolder = new GameObject();
			propHolder.name = this.name + "PropsHolder";
			switch (segmentType)
			{
				case SegmentType.Static:

					// Existing props are reused: prop i moves to point i after its own density
					// roll. Props that fail the roll keep their current position and active state.
					if (propsObjects.Count > 0)
					{
						for (int i = 0; i < propsObjects.Count; i++)
						{
							if (Random.Range(0f, 100f) <= propsDesnsity)
							{
								propsObjects[i].gameObject.SetActive(true);
								propsObjects[i].myTransform.position = innerBlocks[i];
								// Brain props keep their current rotation; all other props get a
								// random yaw from the list.
								if (!propsObjects[i].isBrain)
								{
									propsObjects[i].myTransform.localEulerAngles = new Vector3(0, staticPropsAngles[Random.Range(0, staticPropsAngles.Count)], 0);
								}
							}
						}
					}
					else
					{
						
						for (int i = 0; i < innerBlocks.Count; i++)
						{
							if (Random.Range(0, 100) <= propsDesnsity)
							{
								var _euler = new Vector3(0, staticPropsAngles[Random.Range(0, staticPropsAngles.Count)]);
								var _rotation = Quaternion.Euler(_euler);

								SegmentProp _prop = Instantiate(prop[Random.Range(0, prop.Length)], innerBlocks[i], _rotation);
								if (_prop.isBrain)
								{
									// A brain prop is spawned with the random yaw like the others
									// and then reset to zero rotation.
									_prop.myTransform.eulerAngles = new Vector3(0, 0, 0);
								}
								_prop.myTransform.parent = propHolder.transform;
								propsObjects.Add(_prop);
							}
						}
					}
					break;
				case SegmentType.Start:
					innerBlocks.Clear();
					innerBlocks = startSegmentPositions();

					for (int i = 0; i < innerBlocks.Count; i++)
					{
						if (Random.Range(0, 100) <= propsDesnsity)
						{
							SegmentProp _prop = Instantiate(prop[Random.Range(0, prop.Length)], innerBlocks[i], Quaternion.identity);
							_prop.myTransform.parent = propHolder.transform;
							propsObjects.Add(_prop);
						}
					}
					break;

				case SegmentType.Rails:
					innerBlocks.Clear();
					innerBlocks = allSegmentPoints();

					// The random pick is negated here. A result of 90 sends the train right from
					// the first point, and -90 sends it left from the last point.
					randomMovingDirection = -randomMovingDirection;
				

					if (propsObjects.Count > 0)
					{
					}
					else { 
						// A train is spawned only when the segment has no props yet. It is always
						// prop[0] and receives the segment's warnSign.
						SegmentProp _train = Instantiate(prop[0], innerBlocks[0], Quaternion.identity);
						_train.myTransform.parent = propHolder.transform;
						_train.warnSign = warnSign;
						propsObjects.Add(_train);

						if (randomMovingDirection == 90)
						{
							_train.movementDirection = Vector3.right;
							// startLaneX is the X that SegmentProp.Tick resets the train to when
							// its spawn timer runs out.
							_train.startLaneX = innerBlocks[0].x;
							_train.endLaneX = innerBlocks[innerBlocks.Count-1];
							_train.myTransform.eulerAngles = new Vector3(0, 0, 0);
						}
						else if (randomMovingDirection == -90)
						{
							_train.movementDirection = Vector3.left;
							_train.startLaneX = innerBlocks[innerBlocks.Count-1].x;
							_train.endLaneX = innerBlocks[0];
							_train.myTransform.eulerAngles = new Vector3(0, 180, 0);
						}
					}
					break;

				case SegmentType.Dynamic:
					if (propsObjects.Count > 0)
					{
					}
					else
					{
						// One lane per unit of half length; for example, lenght 20 gives 20 lanes.
						// The direction flips on each lane, so neighbouring lanes move in opposite
						// directions.
						for (int i = 0; i < (int)sD.lenght; i++)
						{
							Lane _lane = new Lane(1);

							// Split groups points by index modulo the lane count. allSegmentPoints
							// emits columns in the outer loop and rows in the inner loop, so index
							// mod lenght is the row number. Each lane is therefore one row of
							// points ordered left to right, and ElementAt(i) is row i.
							var _laneSegment = innerBlocks.Split((int)sD.lenght).ElementAt(i).ToList();

							randomMovingDirection *= -1;

							GameObject _laneEnd = new GameObject();
							GameObject _laneStart = new GameObject();

							// Each lane gets a start object on layer 13 with a trigger and a
							// LaneStartSpawn pointing at the lane. It also gets an end trigger on
							// layer 14, which SegmentProp.OnTriggerEnter treats as the lane exit.
							BoxCollider _boxStart = _laneStart.AddComponent<BoxCollider>();
							BoxCollider _boxEnd = _laneEnd.AddComponent<BoxCollider>();

							LaneStartSpawn _start = _laneStart.AddComponent<LaneStartSpawn>();
							_start.myLane = _lane;

							_boxStart.transform.parent = myTransform;
							_laneStart.layer = 13;
							_laneStart.name = "LaneStart: " + i;
							_laneEnd.name = "LaneEnd: " + i;
							_boxStart.isTrigger = true;


							_laneEnd.transform.parent = myTransform;
							_laneEnd.layer = 14;
							_boxEnd.isTrigger = true;

							lanes.Add(_lane);

							// For a leftward lane the end trigger sits on the row's first point
							// and the start on its last point; a rightward lane is the reverse.
							if (randomMovingDirection == -90)
							{
								_laneEnd.transform.position = _laneSegment[0];
								_boxStart.transform.position = _laneSegment[_laneSegment.Count - 1];
							}
							else
							{
								_laneEnd.transform.position = _laneSegment[_laneSegment.Count - 1];
								_boxStart.transform.position = _laneSegment[0];
							}

							for (int j = 0; j < _laneSegment.Count; j++)
							{
								if (Random.Range(0, 100) <= propsDesnsity)
								{
									// Each prop that passes its roll is tied to this segment and
									// lane and aimed from the lane start toward its end. It is
									// then deactivated and recorded in the lane's passedSegments.
									SegmentProp _prop = Instantiate(prop[Random.Range(0, prop.Length)], _laneSegment[j], Quaternion.identity);
									_prop.mySegment = this.gameObject.GetComponent<Segment>();
									_prop.myLane = _lane;

									if (randomMovingDirection == -90)
									{
										_prop.movementDirection = Vector3.left;
										_prop.startLaneX = _laneSegment[_laneSegment.Count - 1].x;
										_prop.endLaneX = _laneSegment[0];
										_prop.myTransform.eulerAngles = new Vector3(0, 180, 0);
									}
									else if (randomMovingDirection == 90)
									{
										_prop.movementDirection = Vector3.right;
										_prop.startLaneX = _laneSegment[0].x;
										_prop.endLaneX = _laneSegment[_laneSegment.Count - 1];
										_prop.myTransform.eulerAngles = new Vector3(0, 0, 0);
									}

									_prop.transform.parent = propHolder.transform;

									lanes[i].laneProps.Add(_prop);
									propsObjects.Add(_prop);

									_prop.gameObject.SetActive(false);

									_prop.myLane.passedSegments.Add(_prop);
								}
							}
						}
					}
					break;
			}

			// The holder is made at the scene root and is parented to this segment only after all
			// props are attached to it.
			propHolder.transform.parent = this.myTransform;
		}
	}
	public List<Vector3> startSegmentPositions()
	{
		List<Vector3> _position = new List<Vector3>();

		// Uses the same cell centres as allSegmentPoints, skipping four columns on the left, three
		// on the right and two rows at each end. For example, width 10 and lenght 20 keep columns
		// 4–6 and rows 2–17.
		for (int width = 4; width < (int)sD.width -3; width++)
		{
			for (int lenght = 2; lenght < (int)sD.lenght-2; lenght++)
			{
				// The 0.9 offset puts each point 0.1 toward -X and 0.1 toward +Z from the matching
				// CreateGrid cell centre.
				Vector3 _pos = sD.anchors.top + new Vector3(-sD.width + 0.9f + width * 2 , 0, -lenght * 2 - 0.9f);

				_position.Add(_pos);
			}
		}
		return _position;
	}
	public List<Vector3> innerWidthSegmentPositions()
	{
		List<Vector3> _position = new List<Vector3>();
		// Columns run from 0 to width inclusive and rows from 1 to below lenght. With 10 and 20
		// this gives 11 columns × 19 rows.
		for (int width = 0; width <= (int)sD.width; width++)
		{
			for (int lenght = 0; lenght <= (int)sD.lenght; lenght++)
			{
				if (lenght > 0)
				{
					if (lenght < sD.lenght)
					{
						Vector3 _pos = sD.anchors.top + new Vector3(-sD.width + 0.9f + width * 2, 0, -lenght * 2 - 0.9f);

						_position.Add(_pos);
					}
				}
			}
		}
		return _position;
	}
	public List<Vector3> allSegmentPoints()
	{
		List<Vector3> _position = new List<Vector3>();
		// Every cell centre, emitted column by column, with rows inner; the Dynamic lane split
		// relies on this order.
		for (int width = 0; width <(int) sD.width; width++)
		{
			for (int lenght = 0; lenght <(int)sD.lenght; lenght++)
			{
				Vector3 _pos = sD.anchors.top + new Vector3(-sD.width  + 0.9f + width * 2, 0, -lenght * 2 - 0.9f);

				_position.Add(_pos);
			}
		}
		return _position;
	}
	public List<Vector3> innerAllSegmentPositions()
	{
		List<Vector3> _position = new List<Vector3>();
		// Keeps columns 1 to below width and rows 1 to below lenght. With 10 and 20 this gives
		// columns 1–9 and rows 1–19.
		for (int width = 0; width < (int)sD.width+1; width++)
		{
			for (int lenght = 0; lenght < (int)sD.lenght; lenght++)
			{
				if (width > 0)
				{
					if (width < sD.width)
					{
						if (lenght > 0)
						{
							if (lenght < sD.lenght)
							{
								Vector3 _pos = sD.anchors.top + new Vector3(-sD.width + 0.9f + width * 2, 0, -lenght * 2 - 0.9f);

								_position.Add(_pos);
							}
						}
					}
				}
			}
		}
		return _position;
	}
}

/// <summary>
/// Half extents of a segment plus its edge anchor points, as returned by Segment.sD.
/// </summary>
[System.Serializable]
public struct segmentDimensions
{
	public float width;
	public float lenght;
	public segmentPositons anchors;

	public segmentDimensions(float _width, float _lenght, segmentPositons _anchors)
	{
		width = _width;
		lenght = _lenght;
		anchors = _anchors;
	}
}

[System.Serializable]
public struct segmentPositons
{
	public Vector3 top;
	public Vector3 left;
	public Vector3 right;
	public Vector3 bottom;

	public segmentPositons(Vector3 _top, Vector3 _left, Vector3 _right, Vector3 _bottom)
	{
		top = _top;
		left = _left;
		right = _right;
		bottom = _bottom;
	}
}

/// <summary>
/// One grid cell: walkability from the sphere test, the cell centre, and its column and row
/// indices.
/// </summary>
public struct Node
{
	public bool walkable;
	public Vector3 worldPosition;
	public int GridX;
	public int GridY;

	public Node(bool _walkable, Vector3 _worldPos, int _GridX, int _GridY)
	{
		walkable = _walkable;
		worldPosition = _worldPos;
		GridX = _GridX;
		GridY = _GridY;
	}
}


public static class SplittingList
{
	/// <summary>
	/// Deals items round-robin into groups, keyed by a running index modulo parts, so parts must be
	/// non-zero. The captured i keeps counting across repeated enumerations. Groups only come out
	/// the same each time when the item count is a multiple of parts, as with the W×L points in
	/// Segment.
	/// </summary>
	public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> list, int parts)
	{
		int i = 0;
		var splits = from item in list
					 group item by i++ % parts into part
					 select part.AsEnumerable();
		return splits;
	}
}
