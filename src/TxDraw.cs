/*
 * Copies the pixels of the RawImage's Texture2D into an editable color buffer, lets callers draw
 * points and lines into that buffer, and shows the result on a new point-filtered RGBA32 texture.
 * Start must run first to create the buffer and texture. SetPoint and Line only change the buffer,
 * so Redraw must be called to make the edits visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TxDraw : MonoBehaviour
{
    private Texture2D drawTexture;
    private Color[] buffer;

    void Start()
    {
        var raw_image = GetComponent<RawImage>();
        if (!raw_image)
        {
            return;
        }

        var tx = raw_image.texture as Texture2D;
        var source_buffer = tx.GetPixels();

        buffer = new Color[source_buffer.Length];
        source_buffer.CopyTo(buffer, 0);

        print("width, height = " + tx.width.ToString() + ", " + tx.height.ToString());

        drawTexture = new Texture2D(tx.width, tx.height, TextureFormat.RGBA32, false);
        // Point filtering keeps each buffer pixel a sharp square when the image is scaled.
        drawTexture.filterMode = FilterMode.Point;

        Redraw();
    }

    public void Redraw()
    {
        drawTexture.SetPixels(buffer);
        drawTexture.Apply();
        GetComponent<RawImage>().texture = drawTexture;
    }

    // Set a pixel
    public void SetPoint(int x, int y, Color col)
    {
        if (x < 0 || x >= drawTexture.width)
        {
            return;
        }
        if (y < 0 || y >= drawTexture.height)
        {
            return;
        }
        // The buffer is row-major, as GetPixels returns it; with width 100, point (3,2) lands at
        // index 203.
        buffer[x + drawTexture.width * y] = col;
    }

    public void Line(int x1, int y1, int x2, int y2, Color col)
    {
        int x, y;
        int r = 1;
        // dx and dy count pixels inclusively, so (0,0) to (3,1) gives dx 4 and dy 2.
        int dx = (x1 > x2 ? x1 - x2 : x2 - x1) + 1;
        int dy = (y1 > y2 ? y1 - y2 : y2 - y1) + 1;
        
        int a;
        if (dx > dy)
        {
            if (x1 > x2)
            {
                a = x1;
                x1 = x2;
                x2 = a;
                a = y1;
                y1 = y2;
                y2 = a;
            }
            if (y1 > y2)
            {
                r = -1;
            }
            a = 0;
            x = x1;
            y = y1;
            while (x <= x2)
            {
                // The longer axis steps every pixel while a accumulates the shorter span. With dx
                // 4 and dy 2, y steps only at x 2, plotting (0,0), (1,0), (2,1), (3,1).
                a += dy;
                if (a > dx)
                {
                    y += r;
                    a -= dx;
                }
                SetPoint(x, y, col);
                x++;
            }
        }
        else
        {
            if (y1 > y2)
            {
                a = y1;
                y1 = y2;
                y2 = a;
                a = x1;
                x1 = x2;
                x2 = a;
            }
            if (x1 > x2)
            {
                r = -1;
            }
            a = 0;
            y = y1;
            x = x1;
            while (y <= y2)
            {
                a += dx;
                if (a > dy)
                {
                    x += r;
                    a -= dy;
                }
                SetPoint(x, y, col);
                y++;
            }
        }
    }

} // class
