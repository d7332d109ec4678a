// Test helper, not the program: ParamData.cs imports System.Windows.Forms and
// uses nothing from it. Windows Forms is not on this platform, so the namespace is declared here
// for the linked file to compile.
namespace System.Windows.Forms
{
}
