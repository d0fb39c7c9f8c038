/*
 * Flying particle piece: Init picks a sprite from the shared atlas by type and piece id, then
 * launches the child Rigidbody2D sideways and upward with spin. Update destroys the object once
 * the sprite falls below a fixed height. Before Init runs, spriteRenderer is null and Update
 * returns early, so the object is never destroyed.
 */
using UnityEngine;

/**
 * Objet pieces deces (particles eclatement)
 * */
public class DeadController : MonoBehaviour {
    /// <summary>
    /// Set only by InitWithValues.
    /// </summary>
    private SpriteRenderer spriteRenderer;

	void Start () {
	}

	void Update () 
    {
        if (!spriteRenderer)
        {
            return;
        }

		if (spriteRenderer.transform.position.y < -1800)
        {
			Destroy(gameObject);
		}
	}

    public void Init(DeadType deadType, int sens)
    {
        // Uses piece id 0.
        Init(deadType, sens, 0);
    }

    public void Init(DeadType deadType, int sens, int id)
    {
        // Integer Random.Range excludes the upper bound, e.g. dx is 1200 to 1499.
        int dx = Random.Range(1200, 1500);
        int dy = Random.Range(2500, 3000);
        int dr = Random.Range(800, 1000);
        InitWithValues(deadType, sens, dx, dy, dr, id);
    }

	/// <summary>
	/// The sprite name is a prefix plus id, e.g. Coins with id 2 looks up "coin-particle-2". Magnet
	/// reuses the shield pieces, and unlisted types fall back to panda. A missing name leaves
	/// sprite null, so nothing is drawn, but the body is still launched.
	/// </summary>
	public void InitWithValues (DeadType deadType, int sens, int dx, int dy, int dr, int id) {
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		Sprite sprite = null;
		switch(deadType)
		{
		case DeadType.Coins:
                HelperAtlas.instance.AllSprites.TryGetValue("coin-particle-" + id, out sprite);
			break;
		case DeadType.Coins2:
			HelperAtlas.instance.AllSprites.TryGetValue("diamond-particle-" + id, out sprite);
			break;
		case DeadType.Shield:
			HelperAtlas.instance.AllSprites.TryGetValue("shield-particle-" + id, out sprite);
			break;
		case DeadType.Fever:
			HelperAtlas.instance.AllSprites.TryGetValue("fever-particle-" + id, out sprite);
			break;
		case DeadType.Furry:
			HelperAtlas.instance.AllSprites.TryGetValue("furry-particle-" + id, out sprite);
			break;
		case DeadType.Panda:
			HelperAtlas.instance.AllSprites.TryGetValue("panda-particle-" + id, out sprite);
			break;

            case DeadType.PandaDown:
                HelperAtlas.instance.AllSprites.TryGetValue("panda-down-particle-" + id, out sprite);
                break;
            case DeadType.PandaBad:
                HelperAtlas.instance.AllSprites.TryGetValue("panda-bad-particle-" + id, out sprite);
                break;
            case DeadType.PandaFurry:
			    HelperAtlas.instance.AllSprites.TryGetValue("panda-furry-particle-" + id, out sprite);
                break;
            case DeadType.Magnet:
                HelperAtlas.instance.AllSprites.TryGetValue("shield-particle-" + id, out sprite);
                break;
            default:
                HelperAtlas.instance.AllSprites.TryGetValue("panda-particle-" + id, out sprite);
			break;
		}
		
		spriteRenderer.sprite = sprite;

        Rigidbody2D body = gameObject.GetComponentInChildren<Rigidbody2D>();
        // The sign of sens sets both horizontal direction and spin, e.g. sens -1 with dx 1300
        // gives x velocity -1300. Vertical speed is always upward.
        body.velocity = new Vector2(sens * dx, dy);
        body.angularVelocity = sens * dr;
	}
}
