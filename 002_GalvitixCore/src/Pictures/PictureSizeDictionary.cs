/*
 * Keeps one picture-size entry per Size key, and the public members declared here lock SyncRoot
 * around each check and change. The indexer setter and the Add overloads update an existing entry
 * in place. New entries go through the AddNew chain, which fills omitted fields with 0 or
 * string.Empty and builds a Thumbnail for Size.Thumbnail and a plain PictureSize for any other
 * key.
 */
using Galvitix.Core.Serialization;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Pictures
{
  public class PictureSizeDictionary : SerializableDictionary<Size, PictureSize>
  {
    private readonly object m_syncRoot = new object();

    public new PictureSize this[Size size]
    {
      get
      {
          lock (SyncRoot)
          {
          	// Returns null for a missing size instead of throwing KeyNotFoundException as the base
          	// indexer does.
          	return ContainsKey(size)
          	       	?
          	       		base[size]
                         : null;
          }
       }
      set
      {
        lock (SyncRoot)
        {
          // An existing key gets the passed instance stored as is, while a new key gets a fresh
          // object copied from its fields, so later changes to the passed object show up only in
          // the first case.
          if (ContainsKey(size))
          {
            base[size] = value;
          }
          else
          {
            AddNew(size, value);
          }
        }
      }
    }

    /// <summary>
    /// Every member here locks this same object, and Monitor locks are reentrant, so AddNew taking
    /// the lock again inside an Add does not block.
    /// </summary>
    public object SyncRoot
    {
      get
      {
        return m_syncRoot;
      }
    }

    public void Add(Size size, PictureSize pictureSize)
    {
      lock (SyncRoot)
      {
        if (ContainsKey(size))
        {
          base[size] = pictureSize;
        }
        else
        {
          AddNew(size, pictureSize);
        }
      }
    }

    public void Add(Size size, string url)
    {
      lock (SyncRoot)
      {
        // On an existing entry only the fields this overload takes are overwritten; the others
        // keep their earlier values.
        if (ContainsKey(size))
        {
          base[size].Url = url;
          // Size is rewritten with the key so the entry's Size matches the key it is stored under.
          base[size].Size = size;
        }
        else
        {
          AddNew(size, url);
        }
      }
    }

    public void Add(Size size, string url, int width, int height)
    {
      lock (SyncRoot)
      {
        if (ContainsKey(size))
        {
          base[size].Url = url;
          base[size].Size = size;
          base[size].Width = width;
          base[size].Height = height;
        }
        else
        {
          AddNew(size, url, width, height);
        }
      }
    }

    public void Add(Size size, string url, int width, int height, int fileSizeKb)
    {
      lock (SyncRoot)
      {
        if (ContainsKey(size))
        {
          base[size].Url = url;
          base[size].Size = size;
          base[size].Width = width;
          base[size].Height = height;
          base[size].FileSizeKb = fileSizeKb;
        }
        else
        {
          AddNew(size, url, width, height, fileSizeKb);
        }
      }
    }

    public void Add(Size size, string url, int width, int height, int fileSizeKb, string fileName)
    {
      lock (SyncRoot)
      {
        if (ContainsKey(size))
        {
          base[size].Url = url;
          base[size].Size = size;
          base[size].Width = width;
          base[size].Height = height;
          base[size].FileName = fileName;
          base[size].FileSizeKb = fileSizeKb;
        }
        else
        {
          AddNew(size, url, width, height, fileSizeKb, fileName);
        }
      }
    }

    public new void Remove(Size size)
    {
      lock (SyncRoot)
      {
        base.Remove(size);
      }
    }

    /// <summary>
    /// Copies the fields out of pictureSize rather than storing it, so whether a Thumbnail or a
    /// PictureSize is stored depends on the key, not on the passed object's type.
    /// </summary>
    private void AddNew(Size size, PictureSize pictureSize)
    {
       AddNew(size, pictureSize.Url, pictureSize.Width, pictureSize.Height, pictureSize.FileSizeKb, pictureSize.FileName);
    }

    private void AddNew(Size size, string url)
    {
      AddNew(size, url, 0, 0, 0);
    }

    private void AddNew(Size size, string url, int width, int height)
    {
      AddNew(size, url, width, height, 0);
    }

    private void AddNew(Size size, string url, int width, int height, int fileSizeKb)
    {
      AddNew(size, url, width, height, fileSizeKb, string.Empty);
    }

    /// <summary>
    /// Example: Add(Size.Thumbnail, url) on an empty map runs AddNew(size, url, 0, 0, 0), then this
    /// overload with string.Empty, storing new Thumbnail(url, 0, 0, 0, ""). Callers check
    /// ContainsKey under the same lock first, so base.Add does not meet a duplicate key from them.
    /// </summary>
    private void AddNew(Size size, string url, int width, int height, int fileSizeKb, string fileName)
    {
      lock (SyncRoot)
      {
          PictureSize pictureSize;
          if (size == Size.Thumbnail)
          {
              pictureSize = new Thumbnail(url, width, height, fileSizeKb, fileName);
                
          }
          else
          {
          pictureSize = new PictureSize(size, url, width, height, fileSizeKb, fileName);    
          }
        base.Add(size, pictureSize);
      }
    }
  }
}
