/*
 * Draws an integer as a row of digit sprites, adding one child GameObject with a SpriteRenderer
 * per decimal digit and picking each sprite from number0_9 by the digit's value.
 */
using UnityEngine;

public class UnitySpriteNumberUtil : MonoBehaviour
{
	[SerializeField]
	private Sprite[] number0_9;

	public float custom_height;

	public float custom_width;

	// Use this for initialization
	void Start ()
	{
	}
	
	public void InitNumber( int number, string layername = "Default", int depth = 1 )
	{
		if( number0_9 == null )
		{
			return;
		}
		char[] number_c = number.ToString().ToCharArray();
		// Every digit is spaced by the width of sprite 0.
		float width = number0_9[ 0 ].bounds.size.x;
		for( int index = 0; index < number_c.Length; index++ )
		{
			int target = 0;
			// A minus sign fails to parse, which leaves target at 0, so it is drawn with the zero
			// sprite.
			int.TryParse( ""+number_c[ index ], out target );


			GameObject add = new GameObject( "number" );
			add.transform.parent = this.transform;

			// Centres the row on this object and adds the custom offsets once per digit index. For
			// example, 42 with width 1 and no offsets puts 4 at x -1 and 2 at x 0. Each call adds
			// new digits and keeps any already present.
			add.transform.localPosition = new Vector3( (index * width) - ( number_c.Length * width * 0.5f )  + (custom_width * index), custom_height * index, 0 );
			add.transform.localScale = Vector3.one;

			var spriteRenderer = add.AddComponent<SpriteRenderer>();
			
			spriteRenderer.sprite = number0_9[ target ];
			spriteRenderer.sortingLayerName = layername;
			spriteRenderer.sortingOrder = depth;

		}
	}
}
