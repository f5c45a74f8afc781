/// <summary>
/// Buttons the tutorial can lock; "other" stands for every button not named here.
/// </summary>
public enum AccessName
{
    other,
    menuTankShop,
    menuMetal,
    menuStorage,
    menuOil,
    menuAmmoShop,
    menuBattleBtn,
    dialogStorageOKbtn,
    dialogTankShopEnterbtn,
    dialogTankShopOKbtn,
    tankShopBuybtn,
    tankShopExitBtn,
    battleBullet,
    battleFireBtn
}
