using UnityEngine;

[RequireComponent(typeof(TextLabel))]
[ExecuteInEditMode]
public class TextLabelLocalize : MonoBehaviour
{
	//обязательно через this.value! проверка на пустую строку важна. иначе при запуске на гуглоплее показываются пустые строки и сообщение об ошибке (ios прикольней)
	public string value { set {  if (!string.IsNullOrEmpty(value))
        {
            TextLabel label = GetComponent<TextLabel>();
            if (label != null) label.SetText(value);
        }
        } }

	void OnEnable()
	{
		// Runs on both OnEnable and Start, so the text is set when first shown and again after
		// re-enabling.
		OnLocalize();
	}

	void Start()
	{
		OnLocalize();
	}

    public string key;
	void OnLocalize ()
	{
		if (!string.IsNullOrEmpty(key))
		{
			this.value = Localization.Get(key);
		}
	}
}
