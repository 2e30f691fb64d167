/*
 * Draws editor gizmos for each child as a pottery spot: a thin green-cyan ground square under an
 * orange box.
 */
using UnityEngine;

public class PotterySpots : MonoBehaviour
{
	private const float	R					= 0.5f		;

	/// <summary>
	/// The box is 1 high and centered at R, so it spans heights 0 to 1 above the child's origin.
	/// </summary>
	private Vector3		_position			= new Vector3( 0, R, 0 );
	private Vector3		_size				= new Vector3( R, 1, R );
	private Color		_color				= new Color( 1, 0.7f, 0 );

	private Color		_shadowColor		= new Color( 0, 1, 0.7f );
	private Vector3		_shadowPosition		= new Vector3( 0, 0, 0 );
	private Vector3		_shadowSize			= new Vector3( 1, 0.001f, 1 );

	protected void DrawGizmos()
	{
		for( int i = 0; i < this.transform.childCount; ++i )
		{
			Transform t		= this.transform.GetChild( i );

			// Drawing follows each child's position, rotation and scale.
			Gizmos.matrix	= t.localToWorldMatrix;
			Gizmos.color	= _shadowColor;
			Gizmos.DrawCube( _shadowPosition, _shadowSize );
			Gizmos.color	= _color;
			Gizmos.DrawCube( _position, _size );
		}
	}

	void OnDrawGizmos()
	{
		DrawGizmos();
	}
}
