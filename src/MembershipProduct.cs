/// <summary>
/// Membership product that pairs a server topup option with the IapMembership config. Price and
/// display text come from the option, and naming comes from the config. iapType is fixed to
/// Membership, and amount, currency and goodsIcon stay unset.
/// </summary>
public class MembershipProduct : Product
{
	public MembershipProduct() : base()
	{

	}

	public static MembershipProduct Initialize(TopupOption option, IapMembership iapMembership)
	{
		MembershipProduct _membershipProduct = new MembershipProduct()
		{
			gameOptionId = option.gameOptionId,
			iapId = iapMembership.id,
			topupOptionId = option.id,
			productId = option.productId,
			name = iapMembership.name,
			sn = iapMembership.sn,
			price = option.amount,
			displayText = option.displayText,
			description = iapMembership.description,
			paymentGateway = option.paymentGateway,
			paymentMethod = option.paymentMethod,
			iapType = IapType.Membership
		};

		return _membershipProduct;
	}
}
