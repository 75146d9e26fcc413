// Stand-in for DevExpress.XtraEditors.DXErrorProvider (validation hooks): only the members this project calls.
namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>Implemented by objects that report validation errors per property and for the whole object.</summary>
    public interface IDXDataErrorInfo
    {
        void GetPropertyError(string propertyName, ErrorInfo info);
        void GetError(ErrorInfo info);
    }

    public class ErrorInfo
    {
        public string ErrorText { get; set; }
        public ErrorType ErrorType { get; set; }
    }

    public enum ErrorType
    {
        None,
        Default,
        Information,
        Warning,
        Critical
    }
}
