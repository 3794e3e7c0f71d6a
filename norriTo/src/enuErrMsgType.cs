/// <summary>
/// Three message severity levels: info, warning and error.
/// </summary>
public enum enuErrMsgType
{
    Info,
    Warning,
    Error
}
