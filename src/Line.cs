/// <summary>
/// 一行文本的信息
/// </summary>
public class Line
{
    //行起始字符顶点坐标系
    private int _startVertexIndex;
    //行最后字符顶点坐标系
    private int _endVertexIndex;
    //行字符的顶点个数
    private int _vertexCount;
    /// <summary>
    /// 初始化行
    /// </summary>
    /// <param name="startVertexIndex">行起始字符顶点坐标系</param>
    /// <param name="length">字符串的长度</param>
    public Line(int startVertexIndex, int length)
    {
        _startVertexIndex = startVertexIndex;
        // Each character takes 6 stream vertices (two triangles). Example: start 12 and length 3
        // give end 12 + 18 - 1 = 29 and a count of 18.
        _endVertexIndex = length * 6 - 1 + startVertexIndex;
        _vertexCount = length * 6;
    }
    /// <summary>
    /// 行起始字符顶点坐标系
    /// </summary>
    public int StartVertexIndex
    {
        get
        {
            return _startVertexIndex;
        }
    }

    /// <summary>
    /// 行最后字符顶点坐标系
    /// </summary>
    public int EndVertexIndex
    {
        get
        {
            return _endVertexIndex;
        }
    }

    /// <summary>
    /// 行字符的顶点个数
    /// </summary>
    public int VertexCount
    {
        get
        {
            return _vertexCount;
        }
    }
}
