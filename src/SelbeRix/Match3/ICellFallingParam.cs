/*
 * Supplies a preset start position and an acceleration to a fall, both read-only through this
 * interface.
 */
namespace SelbeRix.Match3
{
    public interface ICellFallingParam
    {
        ///////////////////////////////////////////////////////
        // 提供给子类或者子脚本使用的属性字段
        // 相当于一种向假下落中传参的方式
        /////////////////////////////////////////////////////// 
        // 预设开始坐标
        Position StartPos { get; }
        // 计算得出结果
        int Acceleration { get; }
    }
}
