/*
 * Widens letter spacing in a UI Text by shifting each character's vertices right, in proportion to
 * its index within its line. ModifyMesh splits the text on '\n' and builds a Line per row. Each
 * character is counted as six stream vertices, and every row except the last also counts its
 * newline. Each shifted stream vertex is then written back to the matching vertex of the
 * four-vertex quad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 改变文本间隔距离
/// </summary>
[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    //文本间隔距离
    public float _textSpacing = 1f;
    
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0) 
        {
            return;
        }
        Text text = GetComponent<Text>();
        if (text == null)
        {
            Debug.LogError("Missing Text component");
            return;
        }
        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);//获取文本的顶点流
        int indexCount = vh.currentIndexCount;
        //以换行符分割行数
        string[] linesText = text.text.Split('\n');
        //初始化每一行的文本信息
        Line[] lines = new Line[linesText.Length];
        for (int i = 0; i < lines.Length; i++)
        {
            //如果是首行
            if (i == 0)
            {
                // A single-line text also takes this branch and gets the extra +1. Its indices
                // past the stream are skipped by the bounds check below.
                lines[i] = new Line(0, linesText[i].Length + 1);
            }
            //如果不是首行或者尾行
            else if (i > 0 && i < lines.Length - 1)
            {
                //加一是把换行符考虑进去
                lines[i] = new Line(lines[i - 1].EndVertexIndex + 1, linesText[i].Length + 1);
            }
            //否则是尾行
            else
            {
                lines[i] = new Line(lines[i - 1].EndVertexIndex + 1, linesText[i].Length);
            }

        }
        #region 注释重要核心计算方法
        for (int line = 0; line < lines.Length; line++)//循环每行
        {
            for (int i = lines[line].StartVertexIndex + 6; i <= lines[line].EndVertexIndex; i++)//从第二个字符开始向后循环，所以加6
            {
                if (i < 0 || i >= verts.Count) continue;
                UIVertex vertex = verts[i];
                // The offset is spacing times the character's position in the line. For example,
                // with spacing 1 and i = start + 13, 13 / 6 = 2, so the vertex moves 2 units.
                vertex.position += new Vector3(_textSpacing * ((i - lines[line].StartVertexIndex) / 6), 0, 0);
                verts[i] = vertex;
                //顶点的规律
                //转换之前，vertex坐标是：
                // 2-1 5
                // |/  |
                // 0   3-4
                // 转换之后，vertex坐标是
                // 3
                // |\
                // 0-1-2
                if (i % 6 <= 2)
                {
                    // Stream vertices 0 to 2 of a quad map straight onto quad vertices. For
                    // example, i = 8 gives 8 / 6 * 4 + 2 = 6.
                    vh.SetUIVertex(vertex, i / 6 * 4 + i % 6);
                }
                if (i % 6 == 4)
                {
                    // Stream vertex 4 is quad vertex 3. Stream vertices 3 and 5 repeat 2 and 0, so
                    // they need no write. For example, i = 10 gives 4 + 3 = 7.
                    vh.SetUIVertex(vertex, i / 6 * 4 + i % 6 - 1);
                }
            }
        }
        #endregion
    }
}
