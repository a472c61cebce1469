/*
 * Contract for a command that shows a picture. It has a background image, a shown image, a small
 * image, a title, a description and an associated Type, all readable and writable.
 */
using System;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using System.Drawing;

namespace TORTAVIA.NetView.AddIn
{
    public interface IPictrueShow : ICommand
    {
        /// <summary>
        /// 图片
        /// </summary>
        Image BackImage { get; set; }

        /// <summary>
        /// 显示图片
        /// </summary>
        System.Drawing.Image ShowImage
        {
            get;
            set;
        }
        /// <summary>
        /// 描述图片
        /// </summary>
        string Description
        {
            get;
            set;
        }
        /// <summary>
        /// 抬头，可为设备名
        /// </summary>
        string Title
        {
            get;
            set;
        }
        /// <summary>
        /// 小图片
        /// </summary>
        Image SmallImage { get; set; }

        Type ObjectType { get; set; }

    }
}
