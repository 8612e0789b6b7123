/*
 * Attaches the payment service component that matches PartnerSetup.partner to a game object and
 * returns it, reusing an existing one unless replace is set.
 */
using UnityEngine;

public class PaymentSystemFactory
{
    public static AbstractPaymentService CreatePaymentService(GameObject gameObject, string uid, bool replace = false)
    {
        var abstractPaymentService = gameObject.GetComponent<AbstractPaymentService>();
        // With replace set, a new component is added next to the existing one, which stays
        // attached.
        if (abstractPaymentService != null && !replace)
        {
            Debug.Log("Already has payment service: " + abstractPaymentService.GetType());
            return abstractPaymentService;
        }
        Debug.Log("Current partner: " + PartnerSetup.partner);

        switch (PartnerSetup.partner)
        {
            case PartnerKind.Cheats:
                abstractPaymentService = gameObject.AddComponent<CheatsPaymentService>();
                break;
            case PartnerKind.Nopay:
                abstractPaymentService = gameObject.AddComponent<NopayPaymentService>();
                break;
            case PartnerKind.DalderioStandalone:
                abstractPaymentService = gameObject.AddComponent<DalderioStandalonePaymentService>();
                break;
            case PartnerKind.Facebook:
                // Facebook gets two components: the plugin, which is returned, and a
                // DalderioStandalonePaymentService handed to it through SetPaymentService.
                abstractPaymentService = gameObject.AddComponent<FacebookPlugin>();
                ((FacebookPlugin)abstractPaymentService).SetPaymentService(gameObject.AddComponent<DalderioStandalonePaymentService>());
                break;
            case PartnerKind.Xiaomi:
                abstractPaymentService = gameObject.AddComponent<XiaomiPaymentService>();
                break;
            default:
                // An unknown partner adds nothing, so the result is null, or the existing
                // component when replace was set.
                Debug.LogError("Cannot use " + PartnerSetup.partner + " in unknown target");
                break;
        }
        return abstractPaymentService;
    }
}
