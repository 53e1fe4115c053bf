using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 刮刮卡的遮罩层：手指按下时沿笔画铺笔刷，刮开的面积超过阈值就通知关闭遮罩。
/// 只在打开卡片时启用。
/// </summary>
public class DrawMask : MonoBehaviour
{
    public static DrawMask instance;

    //笔刷直径
    public float brushSize = 100;
    //刮开多少面积后关闭遮罩
    public float areaToClose = 100000;
    //面积统计的格子边长
    public float cellSize = 10;

    public float areaOfMouseDraw = 0;
    //是否已有上一个点，有就把两点连起来
    public bool twoPoints = false;
    public List<GameObject> brushesPool = new List<GameObject>();
    public List<GameObject> activeBrushes = new List<GameObject>();

    Vector2 lastPoint;
    HashSet<long> coveredCells = new HashSet<long>();

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (!Input.GetMouseButton(0))
        {
            //抬起手指，笔画结束
            twoPoints = false;
            return;
        }
        Vector2 point = Input.mousePosition;
        if (areaOfMouseDraw == 0)
        {
            //新卡片的第一笔：清空统计，上一张卡片的笔刷收回池中，禁用返回
            coveredCells.Clear();
            foreach (Transform brush in transform)
            {
                brush.gameObject.SetActive(false);
                brushesPool.Add(brush.gameObject);
            }
            GameController.instance.isOpenBack = false;
        }
        if (twoPoints)
        {
            float distance = Vector2.Distance(lastPoint, point);
            int steps = Mathf.CeilToInt(distance / (brushSize / 4));
            for (int i = 1; i <= steps; i++)
            {
                LayBrush(lastPoint + (point - lastPoint) * ((float)i / steps));
            }
        }
        else
        {
            LayBrush(point);
        }
        lastPoint = point;
        twoPoints = true;

        if (areaOfMouseDraw > areaToClose && !GameController.instance.isCloseMask)
        {
            GameController.instance.isCloseMask = true;
            GameController.instance.maskClose = true;
        }
    }

    void LayBrush(Vector2 point)
    {
        GameObject brush;
        if (brushesPool.Count > 0)
        {
            brush = brushesPool[brushesPool.Count - 1];
            brushesPool.RemoveAt(brushesPool.Count - 1);
        }
        else
        {
            brush = new GameObject("Brush");
            brush.transform.parent = transform;
        }
        brush.transform.position = point;
        brush.SetActive(true);
        activeBrushes.Add(brush);

        //统计新盖住的格子
        float radius = brushSize / 2;
        int r = Mathf.CeilToInt(radius / cellSize);
        int cx = Mathf.FloorToInt(point.x / cellSize), cy = Mathf.FloorToInt(point.y / cellSize);
        for (int x = cx - r; x <= cx + r; x++)
        {
            for (int y = cy - r; y <= cy + r; y++)
            {
                Vector2 center = new Vector2((x + 0.5f) * cellSize, (y + 0.5f) * cellSize);
                if (Vector2.Distance(center, point) <= radius && coveredCells.Add(((long)x << 32) ^ (uint)y))
                {
                    areaOfMouseDraw += cellSize * cellSize;
                }
            }
        }
    }
}
