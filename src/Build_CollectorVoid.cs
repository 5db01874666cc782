using UnityEngine;

/// <summary>
/// Like Build_CollectorInv but sends collected items straight to the player inventory, with no
/// chest or slot limit.
/// </summary>
public class Build_CollectorVoid : MonoBehaviour
{
    float _timeToCollect;
    public float timeToCollect = 2f;
    public float radius = 5f;
    public LayerMask itemMask;
    public GardenItem gardenItem;
    public DoSimpleTween doSimpleTween;

    public Build_RangeConfig build_RangeConfig;

    void Start()
    {
        build_RangeConfig.radius = radius;

        // The first sweep always happens 2 seconds after Start, whatever timeToCollect is set to.
        _timeToCollect = 2f;
    }

    void Update()
    {
        if(!gardenItem.objectPlaced){
            return;
        }

        _timeToCollect -= Time.deltaTime;

        if(_timeToCollect <= 0f){

           _timeToCollect = timeToCollect;

            Collider[] items = Physics.OverlapSphere(transform.position, radius, itemMask);
            if(items.Length >= 1){

                for (int j = 0; j < items.Length; j++)
                {
                    // Every collider on itemMask must carry an ItemPrefab.
                    ItemPrefab item = items[j].GetComponent<ItemPrefab>();

                    //então, pra ele ser coletado, o prefab NÃO tem que estar seguindo o player
                    if(!item.followPlayer){
                        //ok o item é valido pra ser coletado, aí ve onde coloca ele
                        doSimpleTween.Tween();
                        InventoryManager.instance.AddItemToInv(item.itemInfo, item.quantity, true);
                        item.DiscardToPool();
                    }
                }
            }
        }
    }
}
