// Stands in for Unity IAP (namespace UnityEngine.Purchasing). src only imports the namespace; nothing is bought
// through it, so no purchase is ever paid here.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}
}
