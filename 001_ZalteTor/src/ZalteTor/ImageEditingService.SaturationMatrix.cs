/*
 * Builds a 4x4 saturation matrix from one saturation value and combines it with the caller's color
 * matrix through MultiplyMatrices.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using SkiaSharp;

namespace ZalteTor
{
    public partial class ImageEditingService : IImageEditingService
    {
        private void ApplyColorMatrix(ref float[,] M, float saturation)
        {
            float rwgt, gwgt, bwgt, rs, gs, bs, rd, gd, bd;

            float[,] SM = new float[4, 4];

            // These weights sum to 1, so at saturation 0 every row holds them and all channels get
            // one weighted grey.
            rwgt = 0.3086f;
            gwgt = 0.6094f;
            bwgt = 0.082f;

            rs = (1f - saturation) * rwgt;
            gs = (1f - saturation) * gwgt;
            bs = (1f - saturation) * bwgt;

            // At saturation 1, rs is 0 and rd is 1, giving the identity.
            rd = rs + saturation;
            gd = gs + saturation;
            bd = bs + saturation;

            SM[0, 0] = rd;
            SM[0, 1] = rs;
            SM[0, 2] = rs;
            SM[0, 3] = 0f;

            SM[1, 0] = gs;
            SM[1, 1] = gd;
            SM[1, 2] = gs;
            SM[1, 3] = 0f;

            SM[2, 0] = bs;
            SM[2, 1] = bs;
            SM[2, 2] = bd;
            SM[2, 3] = 0f;

            SM[3, 0] = 0f;
            SM[3, 1] = 0f;
            SM[3, 2] = 0f;
            SM[3, 3] = 1f;

            // M is both the second and third argument, so a result written to the third reaches
            // the caller.
            MultiplyMatrices(ref SM, ref M, ref M);
        }
    }
}
