// The native libraries the parts use (libgdiplus, OpenCV, Tesseract, pdfium, CUPS) are not all safe to use from
// several test classes at once: the tests run one class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
