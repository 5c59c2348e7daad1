/*
 * Lists the owned items with one button each. A button toggles that item in the pickup list and
 * swaps its sprite between set and release. Removing an item from pickup also clears its palette
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectController : MonoBehaviour
{
    //-------------------------
    // 変数
    //-------------------------
    public GameObject ItemPrefab;
    public RectTransform Items;

    private List<GameObject> itemList;

    //-------------------------
    // メソッド
    //-------------------------
    void Start ()
    {
        var index = 0;
        itemList = new List<GameObject>();
        foreach ( var itemId in SingletonMonoBehaviour<GameData>.Instance.ItemList )
        {
            var item = Instantiate( ItemPrefab );
            item.transform.SetParent( Items );
            item.transform.localScale = new Vector3( 1f, 1f, 1f );
            item.name = "Item" + index.ToString();
            itemList.Add( item );

            var entity = DbData.GetItem( itemId );
            item.transform.FindChild( "Name" ).GetComponent<Text>().text = entity.ItemName;
            item.transform.FindChild( "Image" ).GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetItem( entity.SpriteName );

            // Copies the index so each listener keeps its own row number instead of the shared
            // counter.
            int eventIndex = index;
            var button = item.transform.FindChild( "Button" ).GetComponent<Button>();
            // Items already picked up show the release sprite.
            if ( SingletonMonoBehaviour<GameData>.Instance.PickupItemList.Contains( itemId ) )
            {
                button.image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton( "btn_release" );
            }
            button.onClick.AddListener( () => OnClick_SetButton( eventIndex ) );
            index++;
        }
    }

    public void OnClick_SetButton( int index )
    {
        var itemId = SingletonMonoBehaviour<GameData>.Instance.ItemList[ index ];
        if ( SingletonMonoBehaviour<GameData>.Instance.PickupItemList.Contains( itemId ) )
        {
            SingletonMonoBehaviour<GameData>.Instance.PickupItemList.Remove( itemId );
            itemList[ index ].transform.FindChild( "Button" ).GetComponent<Button>().image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton( "btn_set" );

            // パレットに使用しているか
            if ( SingletonMonoBehaviour<GameData>.Instance.SetItemList.Contains( itemId ) )
            {
                for ( int i = 0; i < SingletonMonoBehaviour<GameData>.Instance.SetItemList.Count; i++ )
                {
                    if ( itemId.Equals( SingletonMonoBehaviour<GameData>.Instance.SetItemList[ i ] ) )
                    {
                        SingletonMonoBehaviour<GameData>.Instance.SetItemList[ i ] = 0;
                        break;
                    }
                }
            }
        }
        else
        {
            SingletonMonoBehaviour<GameData>.Instance.PickupItemList.Add( itemId );
            itemList[ index ].transform.FindChild( "Button" ).GetComponent<Button>().image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton( "btn_release" );
        }
    }
}
