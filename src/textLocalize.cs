using UnityEngine;
using Drarelin;
using TMPro;

public class textLocalize : MonoBehaviour

{
    public TextMeshProUGUI Text;

    public string key;


    // Start is called before the first frame update
    void Start()
    {
        // The serialized field is always replaced by the component on this same object, so it must
        // carry one.
        Text = gameObject.GetComponent<TextMeshProUGUI>();
        Text.text = key.Translate(TranslationFailDefault.WARNING);

 
    }



}
