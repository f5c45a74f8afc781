/// <summary>
/// Locks buttons during the tutorial. From step 10 to step 90 a button works only at the sub-step
/// whose finger points at it (callers refuse the rest with message 34); before the tutorial has a
/// step, and from step 95 on, every button works.
/// </summary>
public class CheckButtonAccess
{
    public static CheckButtonAccess Instance = new CheckButtonAccess();

    public bool Check(AccessName name)
    {
        int step = TutorialManager.StepNumber;
        if (step < 10 || step >= 95)
            return true;

        int sub = TutorialManager.SubStepNumber;
        switch (name)
        {
            // Each building is tapped once to open its dialog and once to claim the finished
            // upgrade; the oil collector is tapped a third time to collect.
            case AccessName.menuStorage:
                return step == 20 && (sub == 1 || sub == 5);
            case AccessName.dialogStorageOKbtn:
                return step == 20 && sub == 2;
            case AccessName.menuTankShop:
                return (step == 30 && (sub == 1 || sub == 5)) || (step == 40 && sub == 0);
            case AccessName.dialogTankShopOKbtn:
                return step == 30 && sub == 2;
            case AccessName.dialogTankShopEnterbtn:
                return step == 40 && sub == 1;
            case AccessName.tankShopBuybtn:
                return step == 40 && sub == 4;
            case AccessName.tankShopExitBtn:
                return step == 40 && sub == 7;
            case AccessName.menuBattleBtn:
                return step == 50 && sub == 0;
            // The first battle lets the player pick a bullet at 10/5 and fire at 10/6; the second
            // is played freely from 50/10.
            case AccessName.battleBullet:
                return (step == 10 && sub == 5) || (step == 50 && sub == 10);
            case AccessName.battleFireBtn:
                return (step == 10 && sub == 6) || (step == 50 && sub == 10);
            case AccessName.menuAmmoShop:
                return (step == 60 && (sub == 1 || sub == 5)) || (step == 80 && sub == 0);
            case AccessName.menuOil:
                return step == 70 && (sub == 1 || sub == 5 || sub == 7);
            case AccessName.menuMetal:
                return step == 90 && (sub == 0 || sub == 4);
            default:
                return false;
        }
    }
}
