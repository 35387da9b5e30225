namespace FT
{
    #region Enums

    /// <summary>
    /// Ids of the general token columns of a report template.
    /// </summary>
    public enum eGENTOKEN
    {
        MKTSEG = 1,
        TOKEN = 2,
        SERIES = 3,
        LTP = 8,
        SYMBOL = 31,
        CLOSINGPRICE = 76
    }

    public enum eMktSegmentsIdx
    {
        NSE = 1,
        BSE = 2,
        MSE = 3,
        DSE = 4
    }

    public enum eMktSegmentsColors
    {
        NSE = 1,
        BSE = 2,
        MSE = 3,
        DSE = 4
    }

    public enum RMSQSPages
    {
        StockView = 5
    }

    #endregion
}
