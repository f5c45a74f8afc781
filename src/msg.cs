/// <summary>
/// Message ids named by their (transliterated) text; each value is the id of that text in the
/// message table, the same ids the metal collector dialog uses by number.
/// </summary>
public enum msg
{
    Ba_in_kar_emkan_tajil_e_pait_7_rooz_az_saat_kar_mishe_Aya_mayel_be_edame_hastide = 2,
    Khadamat_vegrefte_shavad_Aya_mayel_be_edame_hastide = 4,
    Mahsusat_kafi_nist = 5,
    Sath___d = 6,
    Shekar = 501
}
