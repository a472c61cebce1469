/*
 * Pairs a minimum and a maximum SizeF to describe the allowed range of a rectangle's width and
 * height. It exposes each bound as a whole size and as separate width and height values. The
 * fields are stored exactly as given, so nothing here orders the minimum below the maximum.
 */
using System.Drawing;

namespace GraphLib.Basic
{
    /// <summary>
    /// 表示矩形区域的大小范围
    /// </summary>
    public struct SizeAreaF
    {
        /// <summary>
        /// 最小宽度和高度
        /// </summary>
        private SizeF mMinSize;
        /// <summary>
        /// 最大宽度和高度
        /// </summary>
        private SizeF mMaxSize;
        /// <summary>
        /// 空宽度
        /// </summary>
        private static SizeAreaF mEmpty;

        /// <summary>
        /// The static constructor builds the shared Empty value once, with both bounds set to zero
        /// size.
        /// </summary>
        static SizeAreaF()
        {
            mEmpty = new SizeAreaF(SizeF.Empty, SizeF.Empty);
        }

        /// <summary>
        /// 空区域
        /// </summary>
        public static SizeAreaF Empty
        {
            get
            {
                // Because this is a struct, callers receive a copy, and changing it cannot alter
                // the shared Empty value.
                return mEmpty;
            }
        }
        /// <summary>
        /// 获取和设置最小宽度和高度
        /// </summary>
        public SizeF MinSize
        {
            get
            {
                return mMinSize;
            }
            set
            {
                mMinSize = value;
            }
        }
        /// <summary>
        /// 获取和设置最大宽度和高度
        /// </summary>
        public SizeF MaxSize
        {
            get
            {
                return mMaxSize;
            }
            set
            {
                mMaxSize = value;
            }
        }
        /// <summary>
        /// 获取和设置最小宽度
        /// </summary>
        public float MinWidth
        {
            get
            {
                return mMinSize.Width;
            }
            set
            {
                // The setter assigns into the field directly, so the struct's own stored size is
                // changed in place; assigning Width on the SizeF returned by MinSize would only
                // change a copy.
                mMinSize.Width = value;
            }
        }
        /// <summary>
        /// 获取和设置最小高度
        /// </summary>
        public float MinHeight
        {
            get
            {
                return mMinSize.Height;
            }
            set
            {
                mMinSize.Height = value;
            }
        }
        /// <summary>
        /// 获取和设置最大宽度
        /// </summary>
        public float MaxWidth
        {
            get
            {
                return mMaxSize.Width;
            }
            set
            {
                mMaxSize.Width = value;
            }
        }
        /// <summary>
        /// 获取和设置最大高度
        /// </summary>
        public float MaxHeight
        {
            get
            {
                return mMaxSize.Height;
            }
            set
            {
                mMaxSize.Height = value;
            }
        }

        /// <summary>
        /// 初始化SizeAreaF结构的新实例，以指定的 minSize 和 maxSize 构成结构。
        /// </summary>
        /// <param name="minSize">大小区域最小Size</param>
        /// <param name="maxSize">大小区域最大Size</param>
        public SizeAreaF(SizeF minSize, SizeF maxSize)
        {
            // A struct constructor must assign every instance field before returning, and both
            // fields are set here.
            mMinSize = minSize;
            mMaxSize = maxSize;
        }

        /// <summary>
        /// 初始化SizeAreaF结构的新实例
        /// </summary>
        /// <param name="minWidth">大小区域最小宽度</param>
        /// <param name="minHeight">大小区域最小高度</param>
        /// <param name="maxWidth">大小区域最大宽度</param>
        /// <param name="maxHeight">大小区域最大高度</param>
        public SizeAreaF(float minWidth, float minHeight, float maxWidth, float maxHeight)
        {
            // For example, new SizeAreaF(10, 20, 100, 200) gives MinSize (10,20) and MaxSize
            // (100,200).
            mMinSize = new SizeF(minWidth, minHeight);
            mMaxSize = new SizeF(maxWidth, maxHeight);
        }
    }
}
