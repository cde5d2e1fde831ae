/*
 * Holds the Google Photos Library API endpoints: one uploads raw bytes to get an upload token, the
 * other batch-creates media items.
 */
namespace WeltaTra.Constants;

public class GooglePhotosConstants
{
    
    public const string GOOGLE_PHOTOS_UPLOAD_TOKEN_URL = "https://photoslibrary.googleapis.com/v1/uploads";
    public const string GOOGLE_PHOTOS_UPLOAD_URL = "https://photoslibrary.googleapis.com/v1/mediaItems:batchCreate";
    
}
