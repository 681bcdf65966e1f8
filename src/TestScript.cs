/*
 * At startup, adds 20 rows under the Content of the object named "Scroll View". Each row is a
 * button with a translucent black background whose alpha alternates, plus a centred Arial label
 * numbering the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
    void Start()
    {
        // GameObject.Find matches only an active object with this exact name.
        Transform content_trans = GameObject.Find("Scroll View").transform.Find("Viewport").transform.Find("Content");
        for (int n = 0; n < 20; n++)
        {
            GameObject go = new GameObject("Contents" + (n + 1).ToString());
            go.transform.parent = content_trans.transform;
            RectTransform rec = go.AddComponent<RectTransform>();
            rec.transform.localPosition = new Vector3(0, 0, 0);
            rec.transform.localScale = new Vector3(1, 1, 1);
            rec.sizeDelta = new Vector2(0, 100);
            go.AddComponent<CanvasRenderer>();
            go.AddComponent<Image>();
            var element = go.AddComponent<LayoutElement>();
            // Through the LayoutElement, each row asks its layout for a height of 100.
            element.preferredHeight = 100;

            Button btn = go.AddComponent<Button>();

            // ColorBlock is a struct, so the edited copy takes effect only when it is assigned
            // back to btn.colors.
            ColorBlock block = btn.colors;
            // All four states get the same colour, so rows do not change on hover or press. Even
            // rows use alpha 128/255 and odd rows use 50/255.
            if (n % 2 == 0)
            {
                block.normalColor = new Color(0, 0, 0, 128.0f / 255.0f);
                block.highlightedColor = new Color(0, 0, 0, 128.0f / 255.0f);
                block.pressedColor = new Color(0, 0, 0, 128.0f / 255.0f);
                block.disabledColor = new Color(0, 0, 0, 128.0f / 255.0f);
            }
            else
            {
                block.normalColor = new Color(0, 0, 0, 50.0f / 255.0f);
                block.highlightedColor = new Color(0, 0, 0, 50.0f / 255.0f);
                block.pressedColor = new Color(0, 0, 0, 50.0f / 255.0f);
                block.disabledColor = new Color(0, 0, 0, 50.0f / 255.0f);

            }
            btn.colors = block;

            GameObject text = new GameObject("Text" + (n + 1).ToString());
            text.transform.parent = go.transform;

            RectTransform rec_text = text.AddComponent<RectTransform>();

            rec_text.transform.localPosition = new Vector3(0, 0, 0);
            rec_text.transform.localScale = new Vector3(1, 1, 1);
            rec_text.sizeDelta = new Vector2(900, 90);
            text.AddComponent<CanvasRenderer>();
            var text_ui = text.AddComponent<Text>();


            text_ui.text = (n + 1).ToString() + "番目";
            text_ui.color = new Color(1f, 1f, 1f, 1f);
            text_ui.fontSize = 30;
            text_ui.alignment = TextAnchor.MiddleCenter;
            // The label uses Unity's built-in Arial font rather than a font loaded from Resources.
            text_ui.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        }
    }

    void Update()
    {

    }
}
