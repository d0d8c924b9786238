using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace galnerix.Fingerprint
{
	/// <summary>
	/// The class used to extract fingerprint templates from another fingerprint templates (called partial templates)
	/// or fingerprint images (called live scanned images).
	/// </summary>
	/// <remarks>
	/// In general, live scanned image is not enrolled directly but must be extracted into fingerprint template
	/// for enrollment, because live scanned image contains several fingerprint impressions.
	/// If the acquired fingerprint image contains multiple impressions, enrollment is dictated by the number
	/// of impressions the image contains.<br/>
	/// <br/>
	/// Also some partial templates form a incomplete fingerprint. For example, thumb and lower halves of other four
	/// fingers form a incomplete fingerprint.<br/>
	/// Another reason of extractions from partial templates is to update the enrolled finerprint.<br/>
	/// This class can assemble fingerprint templates which have as much information as possible about one finger,
	/// simply by specifying them in any order.<br/>
	/// The output of this class is fingerprint templates or fingerprint image records.
	/// </remarks>
	public class FingerEnroll : IDisposable
	{
		/// <summary>
		/// Every native entry point returns an int status, where 0 means success; each wrapper
		/// turns any other value into a FingerException.
		/// </summary>
		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_Initialize")]
		private static extern int id3FingerEnroll_Initialize(ref IntPtr phEnroll);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_Dispose")]
		private static extern int id3FingerEnroll_Dispose(IntPtr hEnroll);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_AddImage")]
		private static extern int id3FingerEnroll_AddImage(IntPtr hEnroll, IntPtr hImage, out IntPtr hTemplate);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_AddTemplate")]
		private static extern int id3FingerEnroll_AddTemplate(IntPtr hEnroll, IntPtr hTemplate);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_GetImpressionCount")]
		private static extern int id3FingerEnroll_GetImpressionCount(IntPtr hEnroll, out int count);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_GetQuality")]
		private static extern int id3FingerEnroll_GetQuality(IntPtr hEnroll, out int quality);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_GetTemplates")]
		private static extern int id3FingerEnroll_GetTemplates(IntPtr hEnroll, [Out] IntPtr[] hTemplates,
		                                                       ref int count);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_GetImages")]
		private static extern int id3FingerEnroll_GetImages(IntPtr hEnroll, [Out] IntPtr[] hImages,
		                                                    ref int count);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_GetTemplateRecord")]
		private static extern int id3FingerEnroll_GetTemplateRecord(IntPtr hEnroll, int maxTemplateCount,
		                                                            out IntPtr hTemplateRecord);

		[DllImport("id3Finger.dll", EntryPoint = "id3FingerEnroll_GetImageRecord")]
		private static extern int id3FingerEnroll_GetImageRecord(IntPtr hEnroll, int maxImageCount,
		                                                         out IntPtr hImageRecord);

		/// <summary>
		/// Native enroll handle. It is zero until Initialize fills it and is reset to zero on
		/// Dispose.
		/// </summary>
		private IntPtr _handle = IntPtr.Zero;
		private bool _disposed;

		// private members used for store final result
		private FingerTemplateList _finalTemplates = null;
		/// <summary>
		/// Each cached output below is valid only while its matching OK flag is true; outputChanged
		/// clears all four flags together.
		/// </summary>
		private FingerImageList _finalImages = null;
		private bool _finalTemplatesOK;
		private bool _finalImagesOK;
		private FingerTemplateRecord _finalTemplateRecord = null;
		private FingerImageRecord _finalImageRecord = null;
		private bool _finalTemplateRecordOK;
		private bool _finalImageRecordOK;
		// The maximum counts that the cached records were built with.
		private int _finalTemplateRecordMax;
		private int _finalImageRecordMax;

		/// <summary>
		/// Creates a FingerEnroll object.
		/// </summary>
		/// <exception cref="FingerException">
		/// If any error occurred. <see cref="FingerException"/>
		/// </exception>
		public FingerEnroll()
		{
			// Initialize writes the new handle through the ref argument; any non-zero status
			// aborts construction.
			int res = id3FingerEnroll_Initialize(ref _handle);
			if (res != 0) throw new FingerException(res);

			// All flags start false, so the first read of each output always queries the engine.
			_finalTemplatesOK = false;
			_finalImagesOK = false;
			_finalTemplateRecordOK = false;
			_finalImageRecordOK = false;
		}

		/// <see cref="System.IDisposable"/>
		public void Dispose()
		{
			Dispose(true);
			// The native handle is already released, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		/// <see cref="System.IDisposable"/>
		protected virtual void Dispose(bool disposing)
		{
			// Guards so the native handle is released at most once, however many times Dispose is
			// called.
			if (!_disposed)
			{
				// Released whether disposing is true or false, because the handle is unmanaged and
				// must be freed on the finalizer path too.
				id3FingerEnroll_Dispose(_handle);
				this._handle = IntPtr.Zero;
				_disposed = true;
				// The cached outputs are this object's too, so they go with it.
				if (disposing)
				{
					for (int i = 0; _finalTemplates != null && i < _finalTemplates.Count; i++) _finalTemplates[i].Dispose();
					for (int i = 0; _finalImages != null && i < _finalImages.Count; i++) _finalImages[i].Dispose();
					if (_finalTemplateRecord != null) _finalTemplateRecord.Dispose();
					if (_finalImageRecord != null) _finalImageRecord.Dispose();
				}
			}
		}

		/// <see cref="System.IDisposable"/>
		~FingerEnroll()
		{
			Dispose(false);
		}

		/// <summary>
		/// Called only after a successful add. It marks every cached output stale; the old objects
		/// are disposed on the next read of each output, not here.
		/// </summary>
		private void outputChanged()
		{
			_finalTemplatesOK = false;
			_finalImagesOK = false;
			_finalTemplateRecordOK = false;
			_finalImageRecordOK = false;
		}

		/// <summary>
		/// Finger templates object. Lazy loading.
		/// </summary>
		public FingerTemplateList Templates
		{
			get
			{
				if (_disposed) throw new ObjectDisposedException(GetType().ToString());

				if (!_finalTemplatesOK)
				{
					// Fixed buffer of 176 slots. count goes in as the capacity and comes back as
					// the number of slots the engine filled, e.g. 176 in and 3 out.
					IntPtr[] arr_templates = new IntPtr[176];
					int count = 176;
					// The previous list is disposed before it is refetched, so templates obtained
					// from an earlier read are no longer usable after any Add followed by a new
					// read.
					if (_finalTemplates != null)
					{
						for (int i = 0; i < _finalTemplates.Count; i++)
						{
							_finalTemplates[i].Dispose();
						}
						_finalTemplates = null;
					}
					int ret = id3FingerEnroll_GetTemplates(_handle, arr_templates, ref count);
					if (ret != 0) throw new FingerException(ret);

					List<FingerTemplate> lstTemplates = new List<FingerTemplate>(count);
					for (int i = 0; i < count; i++)
					{
						// Zero handles are skipped, so the list can hold fewer items than count.
						if (arr_templates[i] != IntPtr.Zero)
							lstTemplates.Add(new FingerTemplate(arr_templates[i], true));
					}
					// The true flag gives each wrapper ownership of its native template.
					_finalTemplates = new FingerTemplateList(lstTemplates);
					_finalTemplatesOK = true;
				}
				return _finalTemplates;
			}
		}

		/// <summary>
		/// Live scanned images object. Lazy loading.
		/// </summary>
		public FingerImageList Images
		{
			get
			{
				if (_disposed) throw new ObjectDisposedException(GetType().ToString());

				if (!_finalImagesOK)
				{
					// Same 176-slot capacity and in/out count contract as Templates.
					IntPtr[] arr_images = new IntPtr[176];
					int count = 176;
					// Images from an earlier read are disposed here, as in Templates.
					if (_finalImages != null)
					{
						for (int i = 0; i < _finalImages.Count; i++)
						{
							_finalImages[i].Dispose();
						}
						_finalImages = null;
					}
					int ret = id3FingerEnroll_GetImages(_handle, arr_images, ref count);
					if (ret != 0) throw new FingerException(ret);

					List<FingerImage> lstImages = new List<FingerImage>(count);
					for (int i = 0; i < count; i++)
					{
						if (arr_images[i] != IntPtr.Zero)
							lstImages.Add(new FingerImage(arr_images[i], true));
					}
					_finalImages = new FingerImageList(lstImages);
					_finalImagesOK = true;
				}
				return _finalImages;
			}
		}

		/// <summary>
		/// Finds the number of impressions.
		/// </summary>
		/// <remarks>
		/// If once called AddImage, the impression count will be 1.
		/// After that, if images being added did not changed (called mst or msf),
		/// then impression count is also unchanged.
		/// In that case, you don't want to call AddImage, instead of that you want to call AddTemplate.
		/// So you need this function. It will tell the impression count (but in this context it is 1.)
		/// </remarks>
		public int ImpressionCount
		{
			get
			{
				if (_disposed) throw new ObjectDisposedException(GetType().ToString());

				int impression;
				// Not cached; every read asks the engine.
				int ret = id3FingerEnroll_GetImpressionCount(_handle, out impression);
				if (ret != 0) throw new FingerException(ret);
				return impression;
			}
		}

		/// <summary>
		/// Finds the fingerprint image quality of given fingerprint pool.
		/// </summary>
		/// <remarks>
		/// Quality is defined as the sum of the quality of every fingerprint template of its pool.
		/// </remarks>
		/// <exception cref="FingerException">
		/// <see cref="FingerException"/>
		/// </exception>
		public int Quality
		{
			get
			{
				if (_disposed) throw new ObjectDisposedException(GetType().ToString());

				int quality;
				// Not cached; the value reflects the pool at the moment of the call.
				int ret = id3FingerEnroll_GetQuality(_handle, out quality);
				if (ret != 0) throw new FingerException(ret);
				return quality;
			}
		}

		/// <summary>
		/// Transforms a live scanned image into a fingerprint template.
		/// </summary>
		/// <remarks>
		/// If a image has multiple impressions, it returns only one impression.
		/// AddImage can be called several times to add as many images as one wants.
		/// Every added image is stored in the pool of candidate fingerprint templates as live scanned image.
		/// </remarks>
		public FingerTemplate AddImage(FingerImage fingerImage)
		{
			if (_disposed) throw new ObjectDisposedException(GetType().ToString());

			IntPtr templateHandle;
			// A null fingerImage throws NullReferenceException before the native call.
			int ret = id3FingerEnroll_AddImage(_handle, fingerImage.Handle, out templateHandle);
			if (ret != 0) throw new FingerException(ret);
			// The returned template is owned by the caller and is separate from the Templates
			// cache.
			FingerTemplate fingerTemplate = new FingerTemplate(templateHandle, true);
			// Caches are invalidated only after success; a failed add leaves them intact.
			outputChanged();
			return fingerTemplate;
		}

		/// <summary>
		/// Enroll template into template list.
		/// </summary>
		/// <exception cref="FingerException">
		/// <see cref="FingerException"/>.<br/>
		/// <br/>
		/// FingerException#FingerError.RecordFormatLimitation : If FingerEnroll already has 10 templates.<br/>
		/// </exception>
		public void AddTemplate(FingerTemplate fingerTemplate)
		{
			if (_disposed) throw new ObjectDisposedException(GetType().ToString());

			int ret = id3FingerEnroll_AddTemplate(_handle, fingerTemplate.Handle);
			if (ret != 0) throw new FingerException(ret);
			// Invalidation happens only when the engine accepted the template.
			outputChanged();
		}

		/// <summary>
		/// Constructs a fingerprint template record.
		/// </summary>
		/// <remarks>
		/// First transforms the fingerprint pool into a fingerprint template list,
		/// and then transforms the list into a fingerprint template record.
		/// </remarks>
		/// <param name="maxTemplateCount">The maximum number of templates that this fingerprint template record can contain. In the range of 1 to 10.</param>
		/// <exception cref="FingerException">
		/// <see cref="FingerException"/><br/>
		/// <br/>
		/// FingerException#FingerError.RecordFormatLimitation : If the number of templates is more than the given maxTemplateCount.<br/>
		/// </exception>
		public FingerTemplateRecord GetTemplateRecord(int maxTemplateCount)
		{
			if (_disposed) throw new ObjectDisposedException(GetType().ToString());

			// The cache holds until an Add invalidates it or a call asks for another limit.
			if (!_finalTemplateRecordOK || _finalTemplateRecordMax != maxTemplateCount)
			{
				if (_finalTemplateRecord != null)
				{
					// A record returned earlier is disposed here, so callers must not keep using
					// it after an Add.
					_finalTemplateRecord.Dispose();
					_finalTemplateRecord = null;
				}

				IntPtr hrecord;
				int ret = id3FingerEnroll_GetTemplateRecord(_handle, maxTemplateCount, out hrecord);
				// On failure the record stays null and the flag stays false, so the next call
				// retries.
				if (ret != 0) throw new FingerException(ret);
				_finalTemplateRecord = new FingerTemplateRecord(hrecord,true);
				_finalTemplateRecordOK = true;
				_finalTemplateRecordMax = maxTemplateCount;
			}
			return _finalTemplateRecord;
		}

		/// <summary>
		/// Constructs a fingerprint image record.
		/// </summary>
		/// <remarks>
		/// First transforms the fingerprint pool into a fingerprint image list,
		/// and then transforms the list into a image template record.
		/// </remarks>
		/// <param name="maxImageCount">The maximum number of templates that this fingerprint image record can contain. In the range of 1 to 10.</param>
		/// <exception cref="FingerException">
		/// <see cref="FingerException"/><br/>
		/// <br/>
		/// FingerException#FingerError.RecordFormatLimitation : If the number of images is more than the given maxImageCount.<br/>
		/// </exception>
		public FingerImageRecord GetImageRecord(int maxImageCount)
		{
			if (_disposed) throw new ObjectDisposedException(GetType().ToString());

			// As in GetTemplateRecord, the cached record is reused only for the same maxImageCount.
			if (!_finalImageRecordOK || _finalImageRecordMax != maxImageCount)
			{
				if (_finalImageRecord != null)
				{
					_finalImageRecord.Dispose();
					_finalImageRecord = null;
				}

				IntPtr hrecord;
				int ret = id3FingerEnroll_GetImageRecord(_handle, maxImageCount, out hrecord);
				if (ret != 0) throw new FingerException(ret);
				_finalImageRecord = new FingerImageRecord(hrecord, true);
				_finalImageRecordOK = true;
				_finalImageRecordMax = maxImageCount;
			}
			return _finalImageRecord;
		}
	}
}
