using ProtoBuf;

namespace SelbeRix.Match3
{
    /// <summary>
    /// PBData
    /// </summary>
    public abstract class PBDataHandler<TPBData>
    {
        /// <summary>
        /// 构造不带数据的PBData
        /// </summary>
        public PBDataHandler()
        {
            
        }
        /// <summary>
        /// 构造带数据的PBData
        /// </summary>
        public PBDataHandler(TPBData data)
        {
            // The handler keeps a reference to the protobuf object rather than a copy, so changes
            // show on both sides.
            Data = data;
        }
        /// <summary>
        /// PBData对象
        /// </summary>
        public TPBData Data { get; set; }
    }
}
