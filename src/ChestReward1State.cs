using Jalrinor.UI;

/// <summary>
/// Shows the item just bought in the medal shop (ChestRewardAdapter1, filled by the buyer).
/// </summary>
public class ChestReward1State : AbsShooterDialogCoroutineUIState {
    public override bool IsShowFeatureView() {
        return false;
    }

    public override string GoName() {
        return "chestreward1_dialogpanel";
    }

    public override string Key() {
        return "STATE_CHEST_REWARD1";
    }
}
