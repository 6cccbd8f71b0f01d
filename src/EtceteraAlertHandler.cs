/*
 * Holds one alert's callbacks and the button labels that trigger them. Etcetera fills only the
 * fields whose callbacks were given, so null handlers are skipped when a click is matched.
 */
using System;

public class EtceteraAlertHandler
{
    public Action PositiveHandler;
    public Action NegativeHandler;
    public Action CancelHandler;
    public string PositiveTrigger;
    public string NegativeTrigger;

    public EtceteraAlertHandler()
    {
    }

    public EtceteraAlertHandler(Action positiveHandler, Action negativeHandler, Action cancelHandler, string positiveTrigger, string negativeTrigger)
    {
        PositiveHandler = positiveHandler;
        NegativeHandler = negativeHandler;
        CancelHandler = cancelHandler;
        PositiveTrigger = positiveTrigger;
        NegativeTrigger = negativeTrigger;
    }
}
