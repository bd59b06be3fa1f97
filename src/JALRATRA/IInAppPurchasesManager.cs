
/*
 * Lets callers that hold only the interface reach the concrete InAppPurchasesManager, whose
 * GetInstance returns itself.
 */
namespace JALRATRA
{
    public interface IInAppPurchasesManager : IService
    {
        InAppPurchasesManager GetInstance { get; }
    }
}
