namespace GraphLib.Basic
{
    /// <summary>
    /// 缩放控制点的位置
    /// </summary>
    public enum SizeLocation
    {
        /// <summary>
        /// 上
        /// </summary>
        Top=0x02,	      

        /// <summary>
        /// 左上
        /// </summary>
        LTop=0x01,

        /// <summary>
        /// 右上
        /// </summary>
        RTop=0x04,

        /// <summary>
        /// 左下
        /// </summary>
        LBottom=0x20,

        /// <summary>
        /// 右下
        /// </summary>
        RBottom=0x80,

        /// <summary>
        /// 左
        /// </summary>
        Left=0x08,	     
        
        /// <summary>
        /// 右
        /// </summary>
        Right=0x10,	     
        
        /// <summary>
        /// 下
        /// </summary>
        Bottom=0x40		
       
    }
}
