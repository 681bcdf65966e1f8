/*
 * Reads run records from a CSV, sorts them by total response time from fastest to slowest, and
 * fills a scroll view with one ranked row per record. The record on the file's last line is taken
 * as the latest run: it is drawn in yellow, reported in a summary message with its rank and
 * percentile, and scrolled into view. Start must call load_data, sort_data and show_result in that
 * order, because flag_last is set by file position before sorting moves the records. The refine
 * toggle writes the shared Condition.flag_refine and redraws, keeping only rows with the latest
 * run's Part and NItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.IO;
using System;

public class Result : MonoBehaviour
{
    public GameObject scrollView;
    public TextMeshProUGUI txtMessage;
    public Toggle tglRefine;

    /// <summary>
    /// Filled by load_data and reordered in place by sort_data; exactly one record has flag_last
    /// set when the list is not empty.
    /// </summary>
    public List<DATA2> data = new List<DATA2>();

    private Font font;

    public TextMeshProUGUI txt_tgl_refine;
    public TextMeshProUGUI txt_btn_return;

    void Start()
    {
        // Until the Condition scene has run, its flags are unset, so control goes back there and
        // the return skips the rest of Start.
        if (!Condition.flag_initialized)
        {
            SceneManager.LoadScene("Condition");
            return;
        }

        font = Resources.Load("MSGOTHIC") as Font;

        if (Condition.flag_refine) tglRefine.isOn = true;
        else tglRefine.isOn = false;

        if (!Condition.flag_english)
        {
            txt_tgl_refine.text = "同条件のみ";
            txt_btn_return.text = "もどる";
        }
        else
        {
            txt_tgl_refine.text = "Same Condition";
            txt_btn_return.text = "Return";
        }

        // show_result finds the latest run by its flag, not by its index, because sort_data has
        // moved it.
        load_data();
        sort_data();
        show_result();
    }

    void Update()
    {
        // Escape, either Enter key or Space goes back to the Condition scene, the same as
        // OnBtnReturn.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space))
        {
            SceneManager.LoadScene("Condition");
        }
        else if (Input.GetMouseButtonDown(0))
        {
            Vector3 pos_m = Input.mousePosition;
            print("hit: mouse pos = " + pos_m);

            // Get the transform of the element to test
            RectTransform ScrollView_RectTransform = scrollView.GetComponent<RectTransform>();

            print("scrollView rect.rect = " + ScrollView_RectTransform.rect);
            print("scrollView rect.sizeDelta = " + ScrollView_RectTransform.sizeDelta);
            print("screen = " + Screen.width + " x " + Screen.height);

            // mouse coordinate to rect coordinate ... y光度は横光度に合わせる
            float ratio = ScrollView_RectTransform.sizeDelta.x / Screen.width;

            Vector2 pos_rect;
            pos_rect.x = pos_m.x * ratio - ScrollView_RectTransform.sizeDelta.x / 2;
            pos_rect.y = pos_m.y * ratio - ScrollView_RectTransform.sizeDelta.y / 2;
            print("rectpos = " + pos_rect);
        }
    }

    /// <summary>
    /// The path is relative, so it resolves against the process's current working directory.
    /// </summary>
    private void load_data()
    {
        string fname = "data/_TMT02.csv";
        data.Clear();

        using StreamReader sr = new StreamReader(fname);

        // The first line is read and discarded as a header.
        string line = sr.ReadLine();
        // Because EndOfStream is checked before each read, an empty or header-only file leaves
        // data empty, and then no run is marked as the latest.
        while (sr.EndOfStream == false)
        {
            line = sr.ReadLine();
            string[] buf = line.Split(',');
            int N = buf.Length;

            DATA2 data_tmp = new DATA2();

            // Missing trailing fields keep their defaults, but non-integer text in the fifth or
            // sixth column makes Convert.ToInt32 throw and stops the load.
            if (N > 0) data_tmp.Participant = buf[0].Trim();
            if (N > 1) data_tmp.Date = buf[1].Trim();
            if (N > 2) data_tmp.Time = buf[2].Trim();
            if (N > 3) data_tmp.Part = buf[3].Trim();
            if (N > 4) data_tmp.NItems = Convert.ToInt32(buf[4].Trim());
            if (N > 5) data_tmp.TotalRT = Convert.ToInt32(buf[5].Trim());

            data_tmp.flag_last = false;

            print(data_tmp.Participant + " " + data_tmp.Date + " " + data_tmp.Time + " " + data_tmp.Part + " " + data_tmp.NItems.ToString() + " " + data_tmp.TotalRT.ToString());

            data.Add(data_tmp);
        }
        // The latest run is marked here, before sorting reorders the list.
        if (data.Count > 0) data[data.Count - 1].flag_last = true;

        sr.Close();

    }


    /// <summary>
    /// Exchange sort into ascending TotalRT, O(n²); e.g. [3000,1200,2500] becomes [1200,3000,2500]
    /// after n=0 and [1200,2500,3000] after n=1. The strict &gt; never swaps two equal times
    /// directly.
    /// </summary>
    private void sort_data()
    {
        for (int n = 0; n < data.Count - 1; n++)
        {
            for (int m = n + 1; m < data.Count; m++)
            {
                if (data[n].TotalRT > data[m].TotalRT)
                {
                    DATA2 data_tmp;
                    data_tmp = data[n];
                    data[n] = data[m];
                    data[m] = data_tmp;
                }
            }
        }
    }

    private void show_result()
    {

        // Destroy takes effect at the end of the frame, so on a redraw the old rows are still
        // children while the new ones are added.
        Transform content_trans = scrollView.transform.Find("Viewport").transform.Find("Content");

        foreach (Transform child in content_trans)
        {
            GameObject.Destroy(child.gameObject);
        }


        // Stays 0 only when no record is flagged, which happens only for an empty list.
        int idx_last = 0;
        for (int n = 0; n < data.Count; n++)
        {
            if (data[n].flag_last)
            {
                idx_last = n;
                break;
            }
        }


        int ncount = 0;
        for (int n = 0; n < data.Count; n++)
        {

            // With refine off, every record is shown. With refine on, a record is shown only if it
            // matches the latest run's Part and NItems.
            if (!Condition.flag_refine || (data[n].Part == data[idx_last].Part &&  data[n].NItems == data[idx_last].NItems))
            {
                

                // ncount numbers the shown rows, so ranks restart from 1 inside a filtered set.
                GameObject go = new GameObject("Contents" + (ncount + 1).ToString());
                go.transform.parent = content_trans.transform;
                RectTransform rec = go.AddComponent<RectTransform>();
                rec.transform.localPosition = new Vector3(0, 0, 0);
                rec.transform.localScale = new Vector3(1, 1, 1);
                // The 50-unit row height must match the 50 used to compute N_show and ypos below.
                rec.sizeDelta = new Vector2(0, 50);
                go.AddComponent<CanvasRenderer>();
                var img = go.AddComponent<Image>();
                var element = go.AddComponent<LayoutElement>();
                element.preferredHeight = 50;

                // Even and odd rows get alternating grey shades.
                if (ncount % 2 == 0)
                {
                    img.color = new Color(0.4f, 0.4f, 0.4f);
                }
                else
                {
                    img.color = new Color(0.25f, 0.25f, 0.25f);
                }

                GameObject text = new GameObject("Text" + (ncount + 1).ToString());
                text.transform.parent = go.transform;

                RectTransform rec_text = text.AddComponent<RectTransform>();

                rec_text.transform.localPosition = new Vector3(0, 0, 0);
                rec_text.transform.localScale = new Vector3(1, 1, 1);
                rec_text.sizeDelta = new Vector2(1300, 60);
                text.AddComponent<CanvasRenderer>();
                var text_ui = text.AddComponent<TextMeshProUGUI>();

                // The rank is padded to four characters, and TotalRT in milliseconds is shown as
                // seconds; e.g. 12340 becomes "12.34".
                text_ui.text = string.Format("{0,4}", ncount + 1) + "  |  " + data[n].Part + " " + data[n].NItems.ToString() + "  |  " + data[n].Date + " (" + data[n].Time + ")  |  " + (data[n].TotalRT / 1000.0f).ToString("0.00") + "  |  " + data[n].Participant;
                if (data[n].flag_last)
                {
                    text_ui.color = new Color(1f, 1f, 0f);
                }
                else
                {
                    text_ui.color = new Color(1f, 1f, 1f);
                }
                text_ui.fontSize = 30;
                text_ui.alignment = TextAlignmentOptions.MidlineLeft;

                ncount++;
            }
        }

        // This second pass repeats the same filter to count the shown rows and find the latest
        // run's 1-based rank among them.
        int order = -1;
        float time = 0;
        string name = "";
        ncount = 0;
        for (int n = 0; n < data.Count; n++)
        {
            if (!Condition.flag_refine || (data[n].Part == data[idx_last].Part && data[n].NItems == data[idx_last].NItems))
            {
                ncount++;
                if (data[n].flag_last)
                {
                    order = ncount;
                    time = data[n].TotalRT / 1000.0f;
                    name = data[n].Participant;
                }
            }
        }
        if (!Condition.flag_english)
        {
            // The percentage is order / ncount * 100; e.g. rank 3 of 12 gives 25.00.
            txtMessage.text = "【結果】" + name + " さん ／ 記録：" + time.ToString("0.00") + " 秒 （順位：" + ncount.ToString() + " 人中 " + order.ToString() + " 位 ／ 上から " + ((float)order / ncount * 100.0f).ToString("0.00") + " ％）";
        }
        else
        {
            txtMessage.text = "[RESULT] " + name + " / " + time.ToString("0.00") + " sec (ranking: " + order.ToString() + " out of " + ncount.ToString() + " / " + ((float)order / ncount * 100.0f).ToString("0.00") + " % from the top)";

        }
        //scroll view の黄色ボックスが真ん中に来るようにスクロールバーの位置を調整する

        float N_show = Mathf.Round((scrollView.GetComponent<RectTransform>().rect.height - 20) / 50);

        // N_show is how many 50-unit rows fit in the view after 20 units of padding; e.g. height
        // 520 gives 10.
        float ypos = 0;
        if (order > N_show)
        {
            // Content moves only when the latest row lies past the first screen; e.g. order 25 and
            // N_show 10 give (25-5)*50 = 1000.
            ypos = (order - N_show / 2) * 50;
        }


        Vector3 pos = new Vector3(0, 0, 0);
        print("order = " + order.ToString() + "  y = " + ypos.ToString());
        pos.y = ypos;
        content_trans.gameObject.GetComponent<RectTransform>().localPosition = pos;
    }


    /// <summary>
    /// The flag is stored back in Condition so it outlasts this scene, and show_result redraws
    /// without reloading or re-sorting.
    /// </summary>
    public void OnTglRefine()
    {
        print("OnTglRefine()");
        if (tglRefine.isOn) Condition.flag_refine = true;
        else Condition.flag_refine = false;

        show_result();
    }

    public void OnBtnReturn()
    {
        SceneManager.LoadScene("Condition");
    }
}
