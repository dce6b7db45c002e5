using Common;
using UnityEngine;

namespace Game
{
[RequireComponent(typeof(SwarmItem))]
public class ZoneTileView : AcademiaComponent
{
	[SerializeField]
	private PackedSprite sprite;

	[SerializeField]
	private TileQuad quad;

	private Tile tile;

	private SwarmItem swarm;

	public Color Color
	{
		get
		{
			return quad.Color;
		}
		set
		{
			quad.Color = value;
		}
	}

	public float Alpha
	{
		// Write-only. Keeps the quad's current RGB and replaces only the alpha.
		set
		{
			Color color = quad.Color;
			color.a = value;
			quad.Color = color;
		}
	}

	public Tile Tile => tile;

	public Mesh QuadMesh
	{
		get
		{
			Assertion.AssertNotNull(quad.Mesh);
			return quad.Mesh;
		}
	}

	public Material Material => quad.Material;

	private void Awake()
	{
		Assertion.AssertNotNull(sprite);
		Assertion.AssertNotNull(quad);
		swarm = GetComponent<SwarmItem>();
	}

	public void Init(Tile tile, Color color)
	{
		this.tile = tile;
		// Prepare must leave the sprite's quad created, and the colour is applied only after that.
		sprite.Prepare();
		Assertion.Assert(sprite.QuadCreated);
		Color = color;
	}

	public void Recycle()
	{
		swarm.Recycle();
	}
}
}
