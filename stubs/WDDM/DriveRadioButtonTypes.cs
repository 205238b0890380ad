// Stand-in for the outside device library WDDM (also written PRIDETEC): the kinds of drive a radio button shows.
namespace WDDM
{
    /// <summary>
    /// The kind of a drive or computer as the screens show it. The screens name this computer
    /// in several ways; those names share one value.
    /// </summary>
    public enum DriveRadioButtonTypes
    {
        None = 0,
        Unknown,
        Portable,

        // This computer, a desktop...
        Computer,
        IsComputer = Computer,
        Direct_Attached_Computer = Computer,
        SourceDesktopToBackup = Computer,

        // ...or a laptop.
        LaptopDrive,
        IsLaptopComputer = LaptopDrive,
        Direct_Attached_Computer_Mobile = LaptopDrive,
        SourceLaptopToBackup = LaptopDrive,

        DasDrive,
        HID,
        NAS,

        MyBook,
        MyBookAlu,
        MyBookStudio,
        MyBooks2Pro,
        MyPassport,
        MyPassportUltraOrEssential,

        PassportGood,
        PassportBetter,
        PassportBest,
        PassportSlim,
        DiskGood,
        DiskBetter,
        DiskGood4Bay,
        DiskBetter4Bay,
        DiskBest4Bay,

        TwoDiskMirrorDrive,
        FourDiskMirrorDrive,
        FourDiskJBODDrive,
        MyCloudDLDrive,
        MyCloudDLMdDrive,
        SentinelDLGDrive,

        SmartWareV1,
        SmartWareV2,
        SharedStorage,
        MBlaze,

        Camera_DSLR,
        Camera_Movie,
        Camera_PointAndShoot,
        Camera_Printer,
    }
}
