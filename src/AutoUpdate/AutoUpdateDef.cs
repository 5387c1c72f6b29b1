/*
 * Error codes an auto-update process can report, and its states; in declaration order, the
 * version, zip and list requests fall between preparation and finish.
 */
namespace AutoUpdate
{
    public enum AutoUpdateErrorType
    {
        auError_None,
        auError_NoGetVersion,
        auError_NoGetFileList,
        auError_FileDown,
        auError_ResZipReq,
        auError_ResZipVerReq,
        auError_UnZipError,
    };

    public enum AutoUpdateState
    {
        auPrepare,
        //请求的版本信息的顺序应该与更新三部曲匹配
        auCheckVersionReq,
        auGetZipVerReq,
        auGetResZipReq,
        auGetResListReq,
        auUnZipRes,
        auUpdateFileProcess,
        auFinished,
        auEnd,
    };
}
