namespace Valsavan
{
    /// <summary>
    /// Where a VideoView's playback stands, as its renderer reports it.
    /// </summary>
    public enum VideoStateType
    {
        Initialized,
        Prepared,
        Playing,
        Paused,
        Stopped,
        Failed
    }
}
