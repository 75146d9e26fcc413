/*
 * Entity record kinds. PRIMARY is 0 and is the default, while ARCHIVE sits apart at 99.
 */
namespace Expand.Data.Objects
{
    public enum EntityRecordTypeEnum
    {
        PRIMARY = 0,
        SITE = 1,
        ALIAS = 2,
        ARCHIVE = 99
    }
}
