namespace talnenia.SDKModels
{
  using System;

  using Newtonsoft.Json.Linq;

  /// <summary>
  /// Item model representation for certificates.
  /// </summary>
  public class CertificateItem : WindowsCleanerItem
  {
    /// <summary>
    /// Gets or sets the subject of the certificate.
    /// </summary>
    public string Subject { get; set; }

    /// <summary>
    /// Gets or sets the issuer of the certificate.
    /// </summary>
    public string Issuer { get; set; }

    /// <summary>
    /// Gets or sets a value indicating where the certificate is valid from.
    /// </summary>
    public DateTime ValidFrom { get; set; }

    /// <summary>
    /// Gets or sets a value indicating where the certificate is valid till.
    /// </summary>
    public DateTime ValidTo { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CertificateItem"/> class.
    /// </summary>
    /// <param name="item">The item of the processed JSON.</param>
    /// <param name="parent">The parent of the problem item.</param>
    public CertificateItem(object item, ToolResultModelBase parent)
      : base(item, parent)
    {
    }

    /// <summary>
    /// Deserializes the raw data in to a class.
    /// </summary>
    public override void Deserialize()
    {
      // The base class runs first, so the values assigned below win over anything it sets on the
      // same properties.
      base.Deserialize();

      // Raw data of any other shape is skipped, and every property keeps its previous value.
      if (RawData is JObject)
      {
        // RawData is read through dynamic member access, so each JSON value is converted to the
        // property type only at run time.
        Subject = RawData.subject;
        Issuer = RawData.issuer;
        SpaceOccupied = RawData.size;
        ValidFrom = RawData.valid_from;
        ValidTo = RawData.valid_to;
        // A certificate entry always counts as exactly one found item.
        ItemsFound = 1;
        // ValidTo is formatted with the current culture, so the bracketed date differs by locale.
        DisplayName = string.Format("{0} [{1}]", Subject, ValidTo);
      }
    }
  }
}
