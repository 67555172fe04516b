// Actions of TransactionLog; the names are written into the log sent to the backend.
public enum TransactionAction
{
	BuyTank = 0,
	ConfirmRewardFail = 1,
	ConvertScrewToGold = 2,
	EndMatch = 3,
	FinishAchievement = 4,
	InAppPurchaseAndroid = 5,
	RewardAC = 6,
	RewardFlurry = 7,
	RewardGP = 8,
	RewardPumpkin = 9,
	RewardTapjoy = 10
}
