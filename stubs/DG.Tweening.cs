// Stand-in for DOTween's DG.Tweening namespace: SelectDlg.cs only has `using DG.Tweening;` and calls
// nothing from it, so the namespace just has to exist.
namespace DG.Tweening
{
}
