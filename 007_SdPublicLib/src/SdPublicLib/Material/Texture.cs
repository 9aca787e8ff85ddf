/*
 * Represents one texture of a material, backed either by a URI (relative, or absolute http/https)
 * or by an in-memory Bitmap, and tagged with its TextureType. The URI constructor validates its
 * input and throws on rejection, which Material.SetTexture turns into a false result. Id is the
 * URI text for URI textures and a new GUID for bitmap textures, and it takes part in both equality
 * and hashing.
 */
using System;
using System.Drawing;

namespace ElviDex.Public.Material
{
    internal class Texture : ITexture, IEquatable<ITexture>
    {
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other">Object to copy from</param>
        public Texture(Texture other)
        {
            // The bitmap is duplicated with new Bitmap(...), so the clone owns separate pixel
            // data. Uri and Id are shared, and both are immutable.
            if (other.Bitmap != null) {
                Bitmap = new Bitmap(other.Bitmap);
            }
           
            Type = other.Type;
            Uri = other.Uri;
            // copy the id
            Id = other.Id;
        }

        public Texture(Bitmap bitmap, TextureType type) {
            Bitmap = bitmap;
            Id = Guid.NewGuid().ToString();
            Type = type;
        }
        
        public Texture(string uri, bool expectAbsoluteUri, TextureType type) 
        {
            Uri = new Uri(uri, UriKind.RelativeOrAbsolute);

            if (expectAbsoluteUri == true && HasAbsoluteUri==false)
                throw new ArgumentOutOfRangeException("uri", uri, "Requires an absolute https URI");

            if (!HasValidUri)
                throw new ArgumentOutOfRangeException("uri", uri, "Requires a https URI");

            Id = uri; 
            Type = type; 
        }

        public TextureType Type { get; private set; }
        public Uri Uri { get; private set; }

        /// <summary>
        /// Returns true if Uri is relative or an absolute web URI.
        /// </summary> 
        public bool HasValidUri
        {
            get
            {
                return Uri!=null && 
                    ((Uri.IsAbsoluteUri && (Uri.Scheme == Uri.UriSchemeHttps || Uri.Scheme == Uri.UriSchemeHttp))
                    || !Uri.IsAbsoluteUri);
            }
        }

        /// <summary>
        /// Returns true if Uri is an absolute web URI.
        /// </summary> 
        public bool HasAbsoluteUri
        {
            get { return Uri != null && Uri.IsAbsoluteUri && (Uri.Scheme == Uri.UriSchemeHttps || Uri.Scheme == Uri.UriSchemeHttp); }
        }

        public bool HasValidBitmap
        {
            get { return Bitmap!=null; }
        }

        public string Id { get; private set; }
       
        public Bitmap Bitmap { get; private set; }

        public ITexture DeepClone()
        {
            return new Texture(this);
        }

        /// <summary>
        /// This assumes that the instance is valid(only valid uri or bitmap,both null not allowed))
        /// </summary>
        /// <returns></returns>
        public object GetUriOrBitmap() {
            // Prefers the URI when it is valid, then the bitmap, and returns null when neither is
            // present.
            if (HasValidUri) {
                return Uri.ToString();
            }
            else if (HasValidBitmap) {
                return Bitmap;
            }
            return null;

        }

        #region Comparison

        public bool Equals(ITexture other)
        {
            if (Type != other.Type)
                return false;
            // URIs are compared only when both sides have a valid one. Id is always compared, so
            // two bitmap textures are equal only when they share an Id, as a clone does.
            if (HasValidUri && other.HasValidUri && Uri != other.Uri)
                return false;
            if (Id != other.Id)
                return false;

            return true;
        }

        #endregion // Comparison

        public override string ToString()
        {
            var bmp = Bitmap;
            if (HasValidBitmap)
            {
                return $"Bitmap {bmp.Width}x{bmp.Height}";
            }
            if (HasValidUri)
                return $"Uri {Uri.ToString()}";
            return "";
        }

        /// <summary>
        /// Mirrors Equals by hashing Type, the URI only when it is valid, and Id.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + Type.GetHashCode();
            if (HasValidUri)
                hash = hash * 23 + Uri.GetHashCode();
            hash = hash * 23 + Id.GetHashCode();
            return hash;
        }
    }
}
