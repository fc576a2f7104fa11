/*
 * A scene object standing for one shop item. It registers itself in a static list, gathers its
 * mesh renderers, forces their shadow mode, makes sure it has a box collider, and starts inactive
 * until the item is bought. ShopStock finds this object's stock entry through refObject, and
 * ShopStockItem.ApplyVariant calls SetTexture or ResetTexture to show the selected gradient.
 * MakeItPop moves the object under an animated pivot chosen by category and plays a matching
 * sound. The Appear coroutine then waits for the pivot's animation to finish and puts the object
 * back under its old parent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Drarelin;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

public class ShopItemWorldObject : MonoBehaviour {

    [Header("Shop Name ( utilisé comme index/clef )")]
    public ShopItemNames shopName;

    [Header("Camera qui doit être utilisée lors de la visualisation achat")]
    public MapView associatedMapView;

    BoxCollider boxCollider;
    public List<MeshRenderer> mrenderers;
    Material m, originalMaterial;
    /// <summary>
    /// The shader texture property that SetTexture replaces on the copied material.
    /// </summary>
    string texturePropName = "_Diffuse_tex";
    /// <summary>
    /// The first renderer gathered. Its material is both the original restored by ResetTexture and
    /// the template copied by SetTexture.
    /// </summary>
    MeshRenderer ValidMR;
    public GameObject pivotApparitionPlante;
    public GameObject pivotApparitionObjet;
    /// <summary>
    /// pivot and trueParent carry state from MakeItPop to Appear, so the two must run as a pair.
    /// </summary>
    GameObject pivot;
    GameObject trueParent;

    Vector3 initScale = Vector3.one;

   public static List<ShopItemWorldObject> list = new List<ShopItemWorldObject>();
    /// <summary>
    /// Read only in Awake, so changing it affects only objects that wake afterwards.
    /// </summary>
    public static ShadowCastingMode forcedShadowCasting = ShadowCastingMode.Off;

    void SetRenderersSCM()
    {
        foreach(MeshRenderer mr in mrenderers)
        {
            if (mr != null)
            {
                mr.shadowCastingMode = forcedShadowCasting;
            }
        }
    }

    void Awake(){
		if (!list.Contains (this)) {
			list.Add (this);
		}

        initScale = transform.localScale;
        // GetComponentsInChildren already includes this object's own renderer, so that renderer
        // can be listed twice. The loops only assign values, so the repeat adds nothing.
        mrenderers = GetComponentsInChildren<MeshRenderer>().ToList();
        mrenderers.Add(GetComponent<MeshRenderer>());

        // Drops the null added when the object itself has no MeshRenderer.
        mrenderers = mrenderers.Where(mr => mr != null).ToList();

        SetRenderersSCM();


        // Requires at least one renderer.
        ValidMR = mrenderers[0];
        if(ValidMR.sharedMaterial != null)
            originalMaterial = ValidMR.sharedMaterial;

        boxCollider = GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }


        Bounds finalBounds = new Bounds();
        finalBounds.size = Vector3.zero;

        foreach(MeshRenderer mr in mrenderers)
        {
            if (mr != null)
            {
                finalBounds.Encapsulate(mr.bounds);
            }
        }


        Vector3 scale = new Vector3(transform.lossyScale.x, transform.lossyScale.y, transform.lossyScale.z);
        finalBounds.center.Scale(scale);
        boxCollider.size.Scale(scale);

        // The object stays hidden until LoadShopData shows a bought item or MakeItPop reveals it.
        gameObject.SetActive(false);
    }

    public void ResetTexture()
    {
        if(originalMaterial != null)
        {
            foreach (MeshRenderer mr in mrenderers)
            {
                if (mr != null)
                {
                    mr.sharedMaterial = originalMaterial;
                }
            }
        }
    }

    public void SetTexture(Texture2D tex)
    {
        // The copy is made once and then reused, so every renderer of this object shares one
        // material that holds the last texture set. Its offset and scale are reset to identity
        // when it is made.
        if (m == null)
        {
            m = new Material(ValidMR.sharedMaterial);

            m.SetTextureOffset(texturePropName, Vector2.zero);
            m.SetTextureScale(texturePropName, Vector2.one);
        }

        Debug.Log("SIWO : " + m.name + " " + tex.name);
        m.SetTexture(texturePropName, tex);


        foreach (MeshRenderer mr in mrenderers)
        {
            if(mr != null && mr.sharedMaterial != m)
            {
                mr.sharedMaterial = m; Debug.Log("SIWO > " + mr.name);
            }
        }
    }

   public void MakeItPop(){

        ShopStockItem stockItem = ShopStock.instance.GetShopStockItemFromObject(this);
        Debug.Log(stockItem.staticData.category);
    

        // Objects rise from the object pivot, and every other category uses the plant pivot.
        if (stockItem.staticData.category == ShopCategory.Objets)
        {

            pivot = pivotApparitionObjet;

        }
        else {

            pivot = pivotApparitionPlante;

        }

        trueParent = gameObject.transform.parent.gameObject;
        pivot.transform.position = transform.position;

        // The object is parented under the pivot's first child, which is the child whose Animator
        // state Appear polls.
        transform.SetParent(pivot.transform.GetChild(0).gameObject.transform);
        gameObject.SetActive(true);
        pivot.SetActive(true);


        SoundName sName = SoundName.UNDEFINED;
        // Categories not listed here play no sound.
        switch (stockItem.staticData.category)
        {
            case(ShopCategory.Petites_Plantes):
                sName = SoundName.APPARITION_PLANTE1;
                break;

                case (ShopCategory.Grande_Plantes):
                sName = SoundName.APPARITION_PLANTE2;
                break;

            case (ShopCategory.Objets):
                sName = SoundName.APPARITION_OBJET;
                break;

        }

        if (sName != SoundName.UNDEFINED)
            GameController.instance.audioManager.PlaySound(sName);


        StartCoroutine(Appear());
    }



    /// <summary>
    /// Waits until the normalized time of layer 0's current state reaches 1, which is when its
    /// first play-through ends. The object then returns to its saved parent and the pivot is hidden
    /// and reset to the origin.
    /// </summary>
    IEnumerator Appear()
    {

        while (pivot.transform.GetChild(0).gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return null;
        }
        Debug.Log("endedCoroutinePlant");
        gameObject.transform.SetParent(trueParent.transform);
        pivot.SetActive(false);
        pivot.transform.position = new Vector3(0,0,0);
    }


	// Use this for initialization
	void Start () {

		// The log base 2 of the mask gives a layer index. A mask of 256, with only bit 8 set,
		// yields layer 8. A mask with several bits set gives a fraction that the cast truncates.
		gameObject.layer = (int)Mathf.Log (GameController.instance.cameraControl.activityHitBoxesMask.value, 2);

    }
	
	/// <summary>
	/// Keeps the static list free of destroyed objects.
	/// </summary>
	void OnDestroy(){
		list.Remove (this);
	}
}
