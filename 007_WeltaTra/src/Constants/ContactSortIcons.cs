namespace WeltaTra.Constants;

// The sort-state icons of the contact list headers (ContactViewModel: using static).
public static class ContactSortIcons
{
    public const string EllipsisIcon = WeltaTraConstants.IMG_SORT_INACTIVE;
    public const string UpIcon = WeltaTraConstants.IMG_SORT_ASCENDING;
    public const string DownIcon = WeltaTraConstants.IMG_SORT_DESCENDING;
}
