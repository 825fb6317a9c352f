/*
 * Shows a rating prompt on a schedule until the user is marked as having rated. Setup reads the
 * prompt expression, a storage template and an optional interval, then schedules a first check
 * after three seconds. Each check runs the expression once the last saved prompt date is at least
 * the interval old, saves today's date, and checks again every 150 seconds. All state lives in the
 * storage, under keys prefixed with the identity template's product id, so it carries over between
 * sessions.
 */
using System;
using Alvonor.Core;

public class TemplateRate : TemplateBase
{
    #region private fields

    private const float FIRST_RATE_SECONDS = 3f;

    private const float UPDATE_RATE_SECONDS = 150f;

    private IStorage mStorage;

    private IExpression mOnRate;

    /// <summary>
    /// Defaults to one day. A "span" attribute in TimeSpan format, such as "3.00:00:00", replaces
    /// it, and a value that cannot be parsed keeps this default.
    /// </summary>
    private TimeSpan mSpan = new TimeSpan(1, 00, 00, 00);

    private TemplateUtIdentity mTemplateIdentity;

    #endregion

    #region base

    public override void OnSetup(UTXmlParser.Tag tag)
    {
        XLog.Out("IT IS START OF TemplateRate __________");

        UTXmlParser.Attribute onRate = Tag.FindAttribute("onrate");
        if (onRate != null)
        {
            mOnRate = Expression.Create(this, onRate.Value);
            if (mOnRate == null) XLog.OutError("TemplateRate - please specify correct parameter: onrate");
        }
        else
        {
            XLog.OutError("TemplateRate - parameter reqired: onrate");
        }

        var storageElement = Tag.FindAttribute("storage");
        if (storageElement != null)
        {
            mStorage = TemplateRoot.Instance.FindTemplate<TemplateUtStorage>(storageElement.Value);
            if (mStorage == null) XLog.OutError("TemplateRate - please specify correct parameter: storage");
        }
        else
        {
            XLog.OutError("TemplateRate - parameter reqired: storage");
        }

        var span = Tag.FindAttribute("span");
        if (span != null)
        {
            TimeSpan timeSpan;
            if (TimeSpan.TryParse(span.Value, out timeSpan))
            {
                mSpan = timeSpan;
            }
            else
            {
                XLog.OutError("TemplateRate - please specify correct parameter: span");
            }
        }

        mTemplateIdentity = Root.FindTemplate<TemplateUtIdentity>();
        if(mTemplateIdentity == null) XLog.OutError("TemplateRate - TemplateIdentity required!");

        Invoke("OnRate", FIRST_RATE_SECONDS);
    }
    #endregion

    #region private functions

    private void OnRate()
    {
        // Once rated, the check cancels its pending calls and returns without scheduling another,
        // so the prompt stops for good.
        if (IsRated)
        {
            CancelInvoke("OnRate");
            return;
        }

        var date = System.DateTime.Now;
        // The stored date has no time of day, so the wait counts from midnight. A date saved at
        // 23:00 on day 1 reads back as day 1 at 00:00, so at 00:01 on day 2 the difference is 24 h
        // 1 min, which meets the default one-day span.
        if (date - LoadUpdateDate(mStorage) >= mSpan)
        {
            mOnRate.Execute();
            SaveUpdateDate(mStorage);
        }

        Invoke("OnRate", UPDATE_RATE_SECONDS);
    }

    #region public
    /// <summary>
    /// Set and get the israted value from IStorage 
    /// </summary>
    public bool IsRated 
	{ 
		get
        {
            return UTObject.AsBoolean(mStorage.GetValue(mTemplateIdentity.ProductIdNormalized + ".rate.israted"));
        }
        set
        {
            // Saving at once keeps the flag even if the session ends right after.
            mStorage.SetValue(mTemplateIdentity.ProductIdNormalized + ".rate.israted", value);
            mStorage.Save();
        }
    }
    #endregion
    private void SaveUpdateDate(IStorage storage)
    {
        var date = System.DateTime.Now;
        storage.SetValue(mTemplateIdentity.ProductIdNormalized + ".rate.update.year", date.Year);
        storage.SetValue(mTemplateIdentity.ProductIdNormalized + ".rate.update.month", date.Month);
        storage.SetValue(mTemplateIdentity.ProductIdNormalized + ".rate.update.day", date.Day);
        storage.Save();
    }

    private DateTime LoadUpdateDate(IStorage storage)
    {
        // With no saved date yet, today's date is stored first, so the span is measured from
        // today's midnight instead of the prompt firing on the first check.
        if (!storage.HasKey(mTemplateIdentity.ProductIdNormalized + ".rate.update.year"))
        {
            SaveUpdateDate(storage);
        }

        int year = UTObject.AsInteger(storage.GetValue(mTemplateIdentity.ProductIdNormalized + ".rate.update.year"));
        int month = UTObject.AsInteger(storage.GetValue(mTemplateIdentity.ProductIdNormalized + ".rate.update.month"));
        int day = UTObject.AsInteger(storage.GetValue(mTemplateIdentity.ProductIdNormalized + ".rate.update.day"));
        return new DateTime(year, month, day);
    }
    #endregion
}
