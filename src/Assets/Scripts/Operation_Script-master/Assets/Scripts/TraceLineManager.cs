/// <summary>
/// Trace Lineシーンの進行管理（Paint the Shapeと同じ進行）
/// </summary>
public class TraceLineManager : PaintShapeManager
{
}
