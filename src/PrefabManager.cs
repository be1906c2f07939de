/*
 * Sets up the singleton and, in Awake, pre-creates object pools for each tile, player and marker
 * prefab through CreatePool. It makes 64 each for floors, stepped floors and blocks, 2 each for
 * both player types and portals, and 4 for each arrow and the barrier.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour
{
    public Transform player, playerInverted, floor, block, steppedFloor, portal, dirDown, dirLeft, dirUp, dirRight, axisBarrier;
	public static int topSpriteDistance = 14;

    private static PrefabManager instance;

    public static PrefabManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<PrefabManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;

        floor.CreatePool(64);
        steppedFloor.CreatePool(64);
        block.CreatePool(64);
        player.CreatePool(2);
        playerInverted.CreatePool(2);
        portal.CreatePool(2);
        dirDown.CreatePool(4);
        dirLeft.CreatePool(4);
        dirUp.CreatePool(4);
        dirRight.CreatePool(4);
        axisBarrier.CreatePool(4);
    }
}
