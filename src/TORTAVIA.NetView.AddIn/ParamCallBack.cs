namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 解码器应答中带回的整数参数（如播放速度）的回调。
    /// </summary>
    public delegate void ParamCallBack(int param);
}
