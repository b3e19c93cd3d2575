// Stand-in for the spreadsheet's interop assembly (Microsoft.Office.Interop.Excel), which no
// package registry serves. It declares only the COM types and the one member that
// VerifyTLB.BusinessClass.IsTLBRegistered uses, as the COM interop types they are, so that
// creating the application asks the system for the spreadsheet's COM server. Where that server
// (or COM itself) is missing, the creation throws as it does on a machine without the
// spreadsheet.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Application
    {
        Workbooks Workbooks { get; }
    }

    [ComImport, Guid("000208D5-0000-0000-C000-000000000046")]
    [CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    [ComImport, Guid("00024500-0000-0000-C000-000000000046")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ApplicationClass
    {
    }

    [ComImport, Guid("000208DB-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Workbooks
    {
    }
}
