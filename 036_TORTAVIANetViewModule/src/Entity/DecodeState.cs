namespace TORTAVIA.NetView.Module.Entity
{
    public enum DecodeState
    {
        /// <summary>
        /// Members are listed out of numeric order. Vacant is -1, so the default value 0 means
        /// Playing, not Vacant.
        /// </summary>
        ApplyingVideo = 3,
        ConnectServerFailed = 1,
        MediaIntermitted = 2,
        Playing = 0,
        Vacant = -1
    }
}
