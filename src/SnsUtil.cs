using System;

using UnityEngine;

public abstract class SnsUtil
{

    /// <summary>
    /// SNSサービスの指定
    /// </summary>
    public enum SnsType
    {
        /// <summary>
        /// twitter
        /// </summary>
        Twitter,
        /// <summary>
        /// Facebook
        /// </summary>
        Facebook,
        /// <summary>
        /// Line
        /// </summary>
        Line
    }

    /// <summary>
    /// 画像指定
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// PNGを指定する
        /// </summary>
        PNG,
        /// <summary>
        /// JPEGを指定する
        /// </summary>
        JPEG,
        /// <summary>
        /// GIFを指定する
        /// </summary>
        GIF,
        /// <summary>
        /// BMPを指定する
        /// </summary>
        BMP,
    }

    /// <summary>
    /// ポストする
    /// </summary>
    /// <param name="snsType">使用するSNS</param>
    /// <param name="message">投稿する文言</param>
    /// <param name="url">URL</param>
    public static void PostMessage(SnsType snsType, String message, string url)
    {
        // Any exception from the share call is swallowed and logged below, so PostMessage returns
        // normally whether or not the post was made.
        try
        {
            switch (snsType)
            {
                case SnsType.Twitter:
                case SnsType.Facebook:
                    // The cast passes the enum's number through unchanged (Twitter 0, Facebook 1),
                    // so SnsType's order has to line up with SocialConnector.ServiceType.
                    SocialConnector.PostMessage((SocialConnector.ServiceType)snsType, message, url);
                    break;
                case SnsType.Line:
                    // Only the message is escaped, as UTF-8; url is appended right after it
                    // without escaping or a separator.
                    Application.OpenURL("line://msg/text/" + WWW.EscapeURL(message, System.Text.Encoding.UTF8) + url);
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// ポストする
    /// </summary>
    /// <param name="snsType">使用するSNS</param>
    /// <param name="message">投稿する文言</param>
    /// <param name="url">URL</param>
    /// <param name="spritePath">リソースのパス</param>
    /// <param name="type">リソース化する画像の種類</param>
    public static void PostMessage(SnsType snsType, String message, string url, string spritePath,
        ImageType type)
    {
        try
        {
            switch (snsType)
            {
                case SnsType.Twitter:
                case SnsType.Facebook:
                    string textureUrl = getTextureUrl(spritePath, type);
                    // An empty path means no image file was written, so the post goes out as text
                    // only instead of being dropped.
                    if (String.IsNullOrEmpty(textureUrl))
                    {
                        SocialConnector.PostMessage((SocialConnector.ServiceType)snsType, message, url);
                    }
                    else
                    {
                        SocialConnector.PostMessage((SocialConnector.ServiceType)snsType, message, url, textureUrl);
                    }
                    break;
                case SnsType.Line:
                    Application.OpenURL("line://msg/text/" + WWW.EscapeURL(message, System.Text.Encoding.UTF8) + url);
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// テクスチャをJPEGまたはPNGにエンコードして、ローカルにファイル化しその情報を返す
    /// </summary>
    /// <param name="spritePath">リソースのパス</param>
    /// <param name="type">リソース化する画像の種類</param>
    /// <returns>ローカルに保存したファイルのパス</returns>
    private static string getTextureUrl(string spritePath, ImageType type)
    {
        // Stays empty when spritePath is null or empty or when any step below throws; callers
        // treat empty as no image.
        string _res = String.Empty;
        if (!String.IsNullOrEmpty(spritePath))
        {
            try
            {
                // If no Sprite exists at this path, image is null and the texture access below
                // throws, landing in the catch.
                Sprite image = Resources.Load<Sprite>(spritePath);
                string[] strs = spritePath.Split('/');

                byte[] bytes;
                string path;
                switch (type)
                {
                    case ImageType.JPEG:
                        bytes = image.texture.EncodeToJPG();
                        // The file is named after the last path segment, so "UI/Share/banner"
                        // becomes persistentDataPath + "/banner.jpg".
                        path = Application.persistentDataPath + "/" + strs[strs.Length - 1] + ".jpg";
                        break;
                    // PNG, GIF and BMP all end up here, so only JPEG yields a non-PNG file.
                    default:
                        bytes = image.texture.EncodeToPNG();
                        path = Application.persistentDataPath + "/" + strs[strs.Length - 1] + ".png";
                        break;
                }
                // Overwrites any earlier file of the same name.
                System.IO.File.WriteAllBytes(path, bytes);
                _res = path;
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        return _res;
    }

}
