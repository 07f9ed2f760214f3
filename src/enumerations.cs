namespace IXRIVAN {
	/// <summary>
	/// Values are explicit and not contiguous, and are likely stored with records, so never
	/// renumber existing members. None is 0, which makes it the default value of an unset field.
	/// </summary>
	public enum FactorTypes {
		None = 0,
		Sell = 3,
		Buy = 4,
		FirstAmount = 5,
		BackBuy = 7,
		BackSell = 8,
		Tolid = 20,
		Zayeat = 21,
		Havale=22,
		PishFactor = 400
	}
	/// <summary>
	/// Written from its one caller (ReceptionListActivity): a receipt not tied to an invoice is saved
	/// with ClsReception's default Type 1.
	/// </summary>
	public enum ReceptionTypes
	{
		OtherReception = 1
	}
	/// <summary>
	/// All is 0, so an unset or default HesabTypes value means every account kind rather than none
	/// of them.
	/// </summary>
	public enum HesabTypes
	{
		All = 0,
		Customers = 1,
        Hazine = 2,
        Bardasht = 3,
        Sandogh = 4,
        Bank = 5,
        Hesab = 10
	}
    /// <summary>
    /// Members start at 1, so default(CustomerSort), which is 0, matches no named member and needs
    /// its own handling.
    /// </summary>
    public enum CustomerSort { NameAsc = 1, NameDesc = 2, CodeAsc = 3, CodeDesc = 4 , BalanceAsc=5, BalanceDesc=6 }
	/// <summary>
	/// No explicit values, so these are 0 to 3 in declaration order. Inserting or reordering
	/// members changes the number behind each existing name.
	/// </summary>
	public enum PicType { customers, customer_sign, products, productsgroup }
}
