/// <summary>
/// Receives the server's answer to a receipt sent by PaymentVerify.
/// </summary>
public interface PaymentVerifyInterface
{
	void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon);
}
