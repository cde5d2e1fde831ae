using LanreviaLogHandler;
using SkiaSharp;
using WeltaTra.Models;
using ZalteTor;

namespace WeltaTra.Utilities
{
    public static class ImageProcessingUtility
    {
        /// <summary>
        /// Applies the profile's image options (auto-crop and deskew through the image editing
        /// service) and saves the image to filePath in the profile's file type. A preview is not
        /// saved. skID1 and skID2 take no part. The image may be disposed by the save.
        /// </summary>
        public static async Task<bool> ApplyScanOptions(SKBitmap image, QualaNor.Profile profile, string filePath, SKBitmap? skID1, SKBitmap? skID2, bool isPreview)
        {
            try
            {
                if (image is null || profile is null)
                {
                    return false;
                }

                var processed = image;
                if (profile.IsAutoCrop || profile.IsAutoDeskew)
                {
                    processed = App.GetService<IImageEditingService>().AutoCropAndDeskew(image) ?? image;
                }

                if (isPreview)
                {
                    if (!ReferenceEquals(processed, image))
                    {
                        processed.Dispose();
                    }
                    return true;
                }

                return await FileUtility.SaveImage(processed, (FileType)profile.FileType, 100, filePath, profile.PageType == (int)PageType.MultiPage);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }

            return false;
        }
    }
}
