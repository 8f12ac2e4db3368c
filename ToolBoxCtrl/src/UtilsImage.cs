/*
 * Image helpers of the toolbox: conversion between images and the bytes stored in the database,
 * payloads and zips, fitting and centring symbols in their display boxes, and the hash, file
 * extension and size used to list and export symbols. Bitmaps keep their own format when GDI+
 * can encode it (PNG otherwise); metafiles are stored as EMF.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ToolBoxCtrl
{
	public class UtilsImage
	{
		/// <summary>
		/// Null or empty data gives null. The stream stays open for the life of the image, as
		/// GDI+ requires.
		/// </summary>
		public static Image ConvertByteArrayToImage(byte[] abData)
		{
			if (abData == null || abData.Length == 0)
				return null;
			return Image.FromStream(new MemoryStream(abData));
		}

		/// <summary>
		/// The image type (bitmap formats, EMF, WMF) is read from the data itself.
		/// </summary>
		public static Image ConvertStreamToImage(MemoryStream ms)
		{
			return ConvertByteArrayToImage(ms.ToArray());
		}

		/// <summary>
		/// A null format stores the image in its default format (see GetDefaultFormat).
		/// </summary>
		public static byte[] ConvertImageToByteArray(Image img, ImageFormat format)
		{
			if (img == null)
				return null;
			if (format == null)
				format = GetDefaultFormat(img);
			using (MemoryStream ms = new MemoryStream())
			{
				if (format.Guid == ImageFormat.Emf.Guid)
				{
					// GDI+ has no metafile encoder, so the metafile is played into one recorded on the stream
					using (Bitmap bmpRef = new Bitmap(1, 1))
					using (Graphics gRef = Graphics.FromImage(bmpRef))
					{
						IntPtr hdc = gRef.GetHdc();
						using (Metafile mf = new Metafile(ms, hdc, new Rectangle(0, 0, img.Width, img.Height), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual))
						using (Graphics g = Graphics.FromImage(mf))
						{
							g.DrawImage(img, 0, 0, img.Width, img.Height);
						}
						gRef.ReleaseHdc(hdc);
					}
				}
				else
				{
					img.Save(ms, format);
				}
				return ms.ToArray();
			}
		}

		/// <summary>
		/// EMF for metafiles, the image's own format when GDI+ can write it, else PNG.
		/// </summary>
		protected static ImageFormat GetDefaultFormat(Image img)
		{
			if (img is Metafile)
				return ImageFormat.Emf;
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
			{
				if (codec.FormatID == img.RawFormat.Guid)
					return img.RawFormat;
			}
			return ImageFormat.Png;
		}

		/// <summary>
		/// The extension, with its dot, of the bytes ConvertImageToByteArray(img, null) gives.
		/// </summary>
		public static string GetImageExtension(Image img)
		{
			ImageFormat format = GetDefaultFormat(img);
			if (format.Guid == ImageFormat.Emf.Guid)
				return ".emf";
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
			{
				if (codec.FormatID == format.Guid)
					return Path.GetExtension(codec.FilenameExtension.Split(';')[0]).ToLower();
			}
			return ".png";
		}

		public static int GetSymbolSizeOnDisk(Image img)
		{
			byte[] abData = ConvertImageToByteArray(img, null);
			return (abData == null) ? 0 : abData.Length;
		}

		/// <summary>
		/// Hash of the image's pixels (as PNG) and the name, so equal symbols give equal keys.
		/// </summary>
		public static string GetItemMD5(Image img, string strName)
		{
			byte[] abData = Utils.ConcatByteArray(ConvertImageToByteArray(img, ImageFormat.Png), Encoding.Unicode.GetBytes(strName ?? ""));
			using (MD5 md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(abData)).Replace("-", "");
			}
		}

		/// <summary>
		/// Fits nWidth x nHeight into nMaxWidth x nMaxHeight keeping the aspect ratio. Smaller
		/// sizes are only enlarged when bScaleUp is set. Returns true when the size changed.
		/// </summary>
		public static bool FitImage(ref int nWidth, ref int nHeight, int nMaxWidth, int nMaxHeight, bool bScaleUp)
		{
			if (nWidth <= 0 || nHeight <= 0)
				return false;
			if (nWidth <= nMaxWidth && nHeight <= nMaxHeight && !bScaleUp)
				return false;
			double dScale = Math.Min((double)nMaxWidth / nWidth, (double)nMaxHeight / nHeight);
			int nNewWidth = Math.Max(1, (int)(nWidth * dScale));
			int nNewHeight = Math.Max(1, (int)(nHeight * dScale));
			bool bChanged = nNewWidth != nWidth || nNewHeight != nHeight;
			nWidth = nNewWidth;
			nHeight = nNewHeight;
			return bChanged;
		}

		/// <summary>
		/// A copy of the image fitted into the box; metafiles are also enlarged to fill it.
		/// </summary>
		public static Image FitImage(Graphics g, Image img, int nMaxWidth, int nMaxHeight, bool bIsMetafile)
		{
			int nWidth = img.Width;
			int nHeight = img.Height;
			FitImage(ref nWidth, ref nHeight, nMaxWidth, nMaxHeight, bIsMetafile);
			return ResizeImage(g, img, nWidth, nHeight);
		}

		public static Image ResizeImage(Graphics g, Image img, int nWidth, int nHeight)
		{
			Bitmap bmp = new Bitmap(Math.Max(nWidth, 1), Math.Max(nHeight, 1));
			using (Graphics gBmp = Graphics.FromImage(bmp))
			{
				gBmp.InterpolationMode = InterpolationMode.HighQualityBicubic;
				gBmp.DrawImage(img, 0, 0, bmp.Width, bmp.Height);
			}
			return bmp;
		}

		/// <summary>
		/// A transparent nWidth x nHeight bitmap with the image, shrunk to fit if needed, in its
		/// centre.
		/// </summary>
		public static Image CentreBitmap(Image img, int nWidth, int nHeight)
		{
			int nImgWidth = img.Width;
			int nImgHeight = img.Height;
			FitImage(ref nImgWidth, ref nImgHeight, nWidth, nHeight, false);
			Bitmap bmp = new Bitmap(nWidth, nHeight);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(img, (nWidth - nImgWidth) / 2, (nHeight - nImgHeight) / 2, nImgWidth, nImgHeight);
			}
			return bmp;
		}

		/// <summary>
		/// Shrinks a bitmap larger than the catalogue's scaling-warning size to fit within it.
		/// </summary>
		public static void ScaleIconIfRequired(ref Image img)
		{
			if (img == null || img is Metafile)
				return;
			Size szMax = ToolBox.ToolBoxControl.Document.MaxScaleWarning;
			int nWidth = img.Width;
			int nHeight = img.Height;
			if (FitImage(ref nWidth, ref nHeight, szMax.Width, szMax.Height, false))
				img = ResizeImage(null, img, nWidth, nHeight);
		}
	}
}
