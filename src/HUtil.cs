/// <summary>
/// Static helpers shared across the game: pause and resume through Time.timeScale, sound and
/// vibration gated by global on/off flags, screen-rect scaling and hit tests, pixel/camera
/// coordinate conversion, byte search, MD5 and DES helpers, a thread launcher, a connectivity
/// check, texture resizing and a transparent sprite. All state lives in private static fields, so a
/// Set... call changes every later call from anywhere. ResumeGame only restores a scale that
/// PauseGame saved earlier. The scaled-rect overloads without explicit factors read the current
/// scale and offset from HScreen.
/// </summary>
public class HUtil
{
    #region 이벤트체크
    /// <summary>
    /// This class never reads the value itself; it only keeps the last value passed to
    /// SetLastEscapedTime for callers of GetLastEscapedTime.
    /// </summary>
    private static float m_timeLastEscaped = 0.0f;

    public static void SetLastEscapedTime(float a_fTime)
    {
        m_timeLastEscaped = a_fTime;
    }

    public static float GetLastEscapedTime()
    {
        return m_timeLastEscaped;
    }
    #endregion

    #region GamePause
    /// <summary>
    /// Holds the last nonzero timeScale saved by PauseGame; 0 means no pause has saved a value yet.
    /// </summary>
    private static float m_timeScale = 0.0f;
    public static void PauseGame()
    {
        // Saves only while the game is running, so a second PauseGame keeps the first saved scale
        // instead of overwriting it with 0.
        if (UnityEngine.Time.timeScale > 0.0f)
        {
            m_timeScale = UnityEngine.Time.timeScale;
            UnityEngine.Time.timeScale = 0.0f;
        }
    }

    public static void ResumeGame()
    {
        // Before any pause the saved value is 0, so nothing happens. The saved value is kept after
        // resuming, so a later resume restores that same scale again.
        if (m_timeScale > 0.0f)
        {
            UnityEngine.Time.timeScale = m_timeScale;
        }
    }
    #endregion

    #region SOUND
    /// <summary>
    /// One switch for both PlayClipAtPoint overloads and both PlaySoundInResource overloads; when
    /// it is false they return without loading or playing anything.
    /// </summary>
    private static bool m_bEffectSound = true;

    public static void SetEffectSoundOn(bool a_bEffectSoundOn)
    {
        m_bEffectSound = a_bEffectSoundOn;
    }

    public static void PlayClipAtPoint(UnityEngine.AudioClip a_clip, float a_fVolume = 0.15f)
    {
        // Plays at the world origin, with a default volume of 0.15.
        PlayClipAtPoint(a_clip, UnityEngine.Vector3.zero, a_fVolume);
    }

    public static void PlayClipAtPoint(UnityEngine.AudioClip a_clip, UnityEngine.Vector3 a_pos, float a_fVolume = 0.15f)
    {
        if (m_bEffectSound)
        {
            if (a_clip != null)
            {
                UnityEngine.AudioSource.PlayClipAtPoint(a_clip, a_pos, a_fVolume);
            }
        }
    }

    public static void PlaySoundInResource(string a_strFileName, float a_fVolume = 0.15f)
    {
        PlaySoundInResource(a_strFileName, UnityEngine.Vector3.zero, a_fVolume);
    }

    public static void PlaySoundInResource(string a_strFileName, UnityEngine.Vector3 a_pos, float a_fVolume = 0.15f)
    {
        if (m_bEffectSound)
        {
            // Loads the clip from a Resources path on every call; a missing path or a non-audio
            // asset gives null, and nothing plays.
            UnityEngine.AudioClip clip = UnityEngine.Resources.Load(a_strFileName, typeof(UnityEngine.AudioClip)) as UnityEngine.AudioClip;
            if (clip != null)
            {
                UnityEngine.AudioSource.PlayClipAtPoint(clip, a_pos, a_fVolume);
            }
        }
    }
    #endregion

    #region VIBRATE
    private static bool m_bVibrate = true;

    public static void SetVibrateOn(bool a_bVibrateOn)
    {
        m_bVibrate = a_bVibrateOn;
    }

    public static void Vibrate()
    {
        if (m_bVibrate)
        {
            // Runs only when m_bVibrate is true; SetVibrateOn(false) silences every later call.
            UnityEngine.Handheld.Vibrate();
        }
    }
    #endregion

    public static float GetDistance(float a_fFromX, float a_fFromY, float a_fToX, float a_fToY)
    {
        // Euclidean distance; for example, (0,0) to (3,4) gives sqrt(9+16) = 5.
        return (UnityEngine.Mathf.Sqrt((a_fToX - a_fFromX) * (a_fToX - a_fFromX) + (a_fToY - a_fFromY) * (a_fToY - a_fFromY)));
    }

    public static float GetDistance(UnityEngine.Vector2 a_vtFrom, UnityEngine.Vector2 a_vtTo)
    {
        return (GetDistance(a_vtFrom.x, a_vtFrom.y, a_vtTo.x, a_vtTo.y));
    }

    #region x,y 스케일 고려 가능한 CheckPosInRect
    public static UnityEngine.Rect MakeScaledRect(float a_fX, float a_fY, float a_fWidth, float a_fHeight)
    {
        // Uses HScreen's current scale and offset, so the same input rect changes when those
        // change.
        return MakeScaledRect(a_fX, a_fY, a_fWidth, a_fHeight, HScreen.GetScaleX(), HScreen.GetScaleY(), HScreen.GetOffsetX(), HScreen.GetOffsetY());
    }

    public static UnityEngine.Rect MakeScaledRect(float a_fX, float a_fY, float a_fWidth, float a_fHeight, float a_fScaleX, float a_fScaleY, float a_fOffsetX = 0.0f, float a_fOffsetY = 0.0f)
    {
        UnityEngine.Rect scaledRect = new UnityEngine.Rect();
        // Position is scaled and then offset, while size is only scaled. For example,
        // (10,20,100,50) with scale 2 and offset (5,0) gives (25,40,200,100).
        scaledRect.x = a_fX * a_fScaleX;
        scaledRect.y = a_fY * a_fScaleY;
        scaledRect.x += a_fOffsetX;
        scaledRect.y += a_fOffsetY;
        scaledRect.width = a_fWidth * a_fScaleX;
        scaledRect.height = a_fHeight * a_fScaleY;

        return scaledRect;
    }

    public static UnityEngine.Rect MakeScaledRect(UnityEngine.Rect a_rcRect)
    {
        return MakeScaledRect(a_rcRect.x, a_rcRect.y, a_rcRect.width, a_rcRect.height, HScreen.GetScaleX(), HScreen.GetScaleY(), HScreen.GetOffsetX(), HScreen.GetOffsetY());
    }

    public static UnityEngine.Rect MakeScaledRect(UnityEngine.Rect a_rcRect, float a_fScaleX, float a_fScaleY, float a_fOffsetX = 0.0f, float a_fOffsetY = 0.0f)
    {
        return MakeScaledRect(a_rcRect.x, a_rcRect.y, a_rcRect.width, a_rcRect.height, a_fScaleX, a_fScaleY, a_fOffsetX, a_fOffsetY);
    }

    /// <summary>
    /// 화면상의 x,y가 rect에 포함되는지 체크
    /// </summary>
    /// <param name="a_fX"></param>
    /// <param name="a_fY"></param>
    /// <param name="a_rcRect"></param>
    /// <returns></returns>
    public static bool CheckPosInRect(float a_fX, float a_fY, UnityEngine.Rect a_rcRect)
    {
        // Both edges count, so a point exactly on the right or bottom edge is inside.
        if ((a_fX >= a_rcRect.x) && (a_fX <= a_rcRect.x + a_rcRect.width) && (a_fY >= a_rcRect.y) && (a_fY <= a_rcRect.y + a_rcRect.height))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 화면상의 x,y좌표가 image의 a_rcTextureRect에 포함되어있고 해당 픽셀이 알파값이 외부의 픽셀인지 확인
    /// </summary>
    /// <param name="a_nX"></param>
    /// <param name="a_nY"></param>
    /// <param name="a_textureImage"></param>
    /// <param name="a_rcTextureRect"></param>
    /// <returns></returns>
    public static bool CheckPosInTexture2D(int a_nX, int a_nY, UnityEngine.Texture2D a_textureImage, UnityEngine.Rect a_rcTextureRect)
    {
        if (a_textureImage == null)
            return false;

        // Converts screen coordinates to texel indices by dividing the offset into the rect by the
        // on-screen size of one texel. For example, a 64-wide texture drawn 128 wide at x=100 maps
        // a_nX=140 to (140-100)/(128/64) = 20.
        int nx = (int)((a_nX - a_rcTextureRect.x) / (a_rcTextureRect.width / a_textureImage.width)); // x,y좌표가 Image이미지 좌측상단 기준 픽셀상의 정확한 위치
        int ny = (int)((a_nY - a_rcTextureRect.y) / (a_rcTextureRect.height / a_textureImage.height));
        // A point outside the texture's texel grid is a miss before any pixel is read.
        if ((nx < 0) || (nx >= a_textureImage.width) || (ny < 0) || (ny >= a_textureImage.height))
        {
            return false; // image의 픽셀 밖
        }

        // GetPixel needs a readable texture. Any alpha above zero counts as a hit, so fully
        // transparent texels are ignored.
        if (a_textureImage.GetPixel(nx, ny).a > 0) // 알파값이 0보다 크면 true
        {
            return true;
        }

        return false;
    }

    public static bool CheckPosInTexture2D(float a_fX, float a_fY, UnityEngine.Texture2D a_textureImage, UnityEngine.Rect a_rcTextureRect)
    {
        // The cast truncates toward zero, so 3.9 becomes 3 and -0.5 becomes 0.
        return CheckPosInTexture2D((int)a_fX, (int)a_fY, a_textureImage, a_rcTextureRect);
    }
    #endregion

    /// <summary>
    /// a_rcTarget(부분 영역)이 a_rcBoundary(경계영역)안에 있나
    /// </summary>
    /// <param name="a_rcTarget"></param>
    /// <param name="a_rcBoundary"></param>
    /// <returns></returns>
    public static bool CheckRectInRect(UnityEngine.Rect a_rcTarget, UnityEngine.Rect a_rcBoundary)
    {
        // Edges may touch, so a target equal to the boundary counts as inside.
        if ((a_rcTarget.x >= a_rcBoundary.x) && (a_rcTarget.x + a_rcTarget.width <= a_rcBoundary.x + a_rcBoundary.width) && (a_rcTarget.y >= a_rcBoundary.y) && (a_rcTarget.y + a_rcTarget.height <= a_rcBoundary.y + a_rcBoundary.height))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 부분영역을 경계영역 밖을 넘지 않도록 위치조정
    /// </summary>
    /// <param name="a_rcTarget"></param>
    /// <param name="a_rcBoundary"></param>
    /// <returns></returns>
    public static UnityEngine.Rect FixPosRectInRect(UnityEngine.Rect a_rcTarget, UnityEngine.Rect a_rcBoundary)
    {
        UnityEngine.Rect rc = new UnityEngine.Rect(a_rcTarget);
        // Size is clamped first, so the position shifts below can always fit the target inside the
        // boundary.
        if (rc.width > a_rcBoundary.width)
        {
            rc.width = a_rcBoundary.width;
        }
        if (rc.height > a_rcBoundary.height)
        {
            rc.height = a_rcBoundary.height;
        }

        if (rc.x < a_rcBoundary.x)
        {
            rc.x = a_rcBoundary.x;
        }
        if (rc.x + rc.width > a_rcBoundary.x + a_rcBoundary.width)
        {
            // For example, with boundary (0,0,100,100) and a target at x=80 with width 40, the
            // right edge 120 exceeds 100, so x becomes 100-40 = 60.
            rc.x = a_rcBoundary.x + a_rcBoundary.width - rc.width;
        }

        if (rc.y < a_rcBoundary.y)
        {
            rc.y = a_rcBoundary.y;
        }
        if (rc.y + rc.height > a_rcBoundary.y + a_rcBoundary.height)
        {
            rc.y = a_rcBoundary.y + a_rcBoundary.height - rc.height;
        }

        return rc;
    }

    public static UnityEngine.Vector2 GetCameraPosFromPixelPos(float a_fPosX, float a_fPosY, float a_fCameraSizeX, float a_fCameraSizeY, float a_fCameraOffsetX, float a_fCameraOffsetY)
    {
        UnityEngine.Vector2 vPos = new UnityEngine.Vector2();
        // Pixels per camera unit on each axis.
        float fPixelPerWigetX = UnityEngine.Screen.width / a_fCameraSizeX;
        float fPixelPerWigetY = UnityEngine.Screen.height / a_fCameraSizeY;
        // Moves the origin to the screen centre and flips Y, since camera Y here grows opposite to
        // pixel Y. For example, with an 800x600 screen, camera size 8x6 and zero offset, pixel
        // (500,100) gives ((500-400)/100, (300-100)/100) = (1,2).
        vPos.x = ((a_fPosX - UnityEngine.Screen.width / 2.0f) / fPixelPerWigetX) + a_fCameraOffsetX;
        vPos.y = ((UnityEngine.Screen.height / 2.0f - a_fPosY) / fPixelPerWigetY) + a_fCameraOffsetY;
        return vPos;
    }

    public static UnityEngine.Vector2 GetPixelPosFromCameraPos(float a_fRelativePosX, float a_fRelativePosY, float a_fCameraSizeX, float a_fCameraSizeY, float a_fCameraOffsetX, float a_fCameraOffsetY)
    {
        UnityEngine.Vector2 vPos = new UnityEngine.Vector2();
        float fPixelPerWigetX = UnityEngine.Screen.width / a_fCameraSizeX;
        float fPixelPerWigetY = UnityEngine.Screen.height / a_fCameraSizeY;
        // Inverse of GetCameraPosFromPixelPos for the same camera size and offset; camera (1,2) in
        // that example maps back to pixel (500,100).
        vPos.x = UnityEngine.Screen.width / 2.0f + (a_fRelativePosX - a_fCameraOffsetX) * fPixelPerWigetX;
        vPos.y = UnityEngine.Screen.height / 2.0f - (a_fRelativePosY - a_fCameraOffsetY) * fPixelPerWigetY;
        return vPos;
    }

    /// <summary>
    /// 바이트 배열에서 바이트 배열을 찾아 그 위치를 반환
    /// </summary>
    /// <param name="a_byteDest"></param>
    /// <param name="a_byteKeyword"></param>
    /// <returns></returns>
    public static int FindBytesInBytes(byte[] a_byteDest, byte[] a_byteKeyword, int a_nDestLength = -1)
    {
        // Null or empty input, or a keyword longer than the array, returns -1 without searching.
        if ((a_byteDest == null) || (a_byteDest.Length < 1) || (a_byteKeyword == null) || (a_byteKeyword.Length < 1) || (a_byteDest.Length < a_byteKeyword.Length))
        {
            return -1;
        }

        int nCount = 0;
        // A positive a_nDestLength limits the search to that many leading bytes; zero or a
        // negative value searches the whole array.
        int nDestLength = a_nDestLength > 0 ? a_nDestLength : a_byteDest.Length;

        int nPos = -1;
        // Scans start by start and returns the first match's index. For example, finding {2,3} in
        // {1,2,3,2,3} returns 1.
        for (nCount = 0; nCount < nDestLength - a_byteKeyword.Length + 1; nCount++)
        {
            bool bFound = true;
            for (int nSubCount = 0; nSubCount < a_byteKeyword.Length; nSubCount++)
            {
                if (a_byteDest[nCount + nSubCount] != a_byteKeyword[nSubCount])
                {
                    bFound = false;
                    break;
                }
            }

            if (bFound)
            {
                nPos = nCount;
                break;
            }
        }

        return nPos;
    }

    #region MD5
    public static string MD5(int a_nValue)
    {
        // Hashes the string form produced by HString.ToItoa, so the result matches MD5 of that
        // text.
        return MD5(HString.ToItoa(a_nValue));
    }

    public static string MD5(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hashed bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, with padding to keep leading zeros, so
            // 0x0a gives "0a".
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
    #endregion

    #region DES
    public static byte[] EncryptBytes(byte[] a_bytes, string a_strKey)
    {
        // Null or empty data, or an empty key, returns null before any crypto is set up.
        if ((a_bytes == null) || (a_bytes.Length < 1) || (a_strKey.Length < 1))
        {
            return null;
        }

        try
        {
            System.Security.Cryptography.DESCryptoServiceProvider cryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
            // The key's ASCII bytes serve as both key and IV. DES needs exactly 8 bytes, so a key
            // of any other length throws here, and the method logs and returns null.
            cryptoProvider.Key = System.Text.Encoding.ASCII.GetBytes(a_strKey);
            cryptoProvider.IV = System.Text.Encoding.ASCII.GetBytes(a_strKey);

            System.Security.Cryptography.ICryptoTransform ct = cryptoProvider.CreateEncryptor();
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, ct, System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(a_bytes, 0, a_bytes.Length);
            // FlushFinalBlock writes the padded last block; without it the output would lack its
            // final bytes.
            cs.FlushFinalBlock();
            return ms.ToArray();
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
        }

        return null;
    }

    public static byte[] DecryptBytes(byte[] a_bytes, string a_strKey)
    {
        if ((a_bytes == null) || (a_bytes.Length < 1) || (a_strKey.Length < 1))
        {
            return null;
        }

        try
        {
            System.Security.Cryptography.DESCryptoServiceProvider cryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
            cryptoProvider.Key = System.Text.Encoding.ASCII.GetBytes(a_strKey);
            // Decryption needs the same key string given to EncryptBytes. A wrong key or damaged
            // data typically fails the padding check, which lands in the catch and returns null.
            cryptoProvider.IV = System.Text.Encoding.ASCII.GetBytes(a_strKey);

            System.Security.Cryptography.ICryptoTransform ct = cryptoProvider.CreateDecryptor();
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, ct, System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(a_bytes, 0, a_bytes.Length);
            cs.FlushFinalBlock();
            return ms.ToArray();
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
        }

        return null;
    }
    #endregion

    // Thread
    public delegate void ThreadFunc();

    public static void RunInThread(ThreadFunc a_func)
    {
        System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(a_func));
        // The thread is started but never joined, so the call returns at once. a_func then runs
        // off Unity's main thread, where most Unity APIs may not be called.
        t.Start();
    }

    public static bool IsConnectedInternet()
    {
        // Reflects only whether the device reports a network route, not whether any particular
        // server answers.
        if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Chooses which sampling branch ResizeTexture runs for each output pixel.
    /// </summary>
    public enum ImageFilterMode : int
    {
        Nearest = 0,
        Biliner = 1,
        Average = 2
    }

    public static UnityEngine.Texture2D ResizeTexture(UnityEngine.Texture2D pSource, int a_nNewWidth, int a_nNewHeight, ImageFilterMode pFilterMode = ImageFilterMode.Average)
    {
        // http://answers.unity3d.com/questions/761565/how-i-can-resize-a-texture.html 참조

        int i;
        // Reads mip level 0 only; the source texture must be readable.
        UnityEngine.Color[] pixelbuffer = pSource.GetPixels(0);
        UnityEngine.Color color;
        UnityEngine.Vector2 PixelSize = new UnityEngine.Vector2(pSource.width, pSource.height);
        float fNewWidth = a_nNewWidth;
        float fNewHeight = a_nNewHeight;

        // The output is always RGBA32 without mipmaps, whatever the source format.
        UnityEngine.Texture2D result = new UnityEngine.Texture2D((int)fNewWidth, (int)fNewHeight, UnityEngine.TextureFormat.RGBA32, false);
        int numPixels = ((int)fNewWidth) * ((int)fNewHeight);
        UnityEngine.Color[] results = new UnityEngine.Color[numPixels];

        // Source texels per output pixel on each axis; only the Average branch uses it, to size
        // its sampling window.
        UnityEngine.Vector2 ratio = new UnityEngine.Vector2(PixelSize.x / fNewWidth, PixelSize.y / fNewHeight);
        UnityEngine.Vector2 posInSourceSpace;
        posInSourceSpace = new UnityEngine.Vector2();
        for (i = 0; i < numPixels; i++)
        {
            // Walks the output row by row; in a 4-wide output, i=5 gives x=1 and y=1.
            float x = i % fNewWidth;
            float y = UnityEngine.Mathf.Floor(((float)i) / fNewWidth);

            // Maps output coordinates into source space; shrinking a width of 8 to 4 maps x=1 to
            // 2.
            posInSourceSpace.x = x / fNewWidth * PixelSize.x;
            posInSourceSpace.y = y / fNewHeight * PixelSize.y;

            if (pFilterMode == ImageFilterMode.Nearest)
            {
                // 인접한 픽셀 데이터를 사용
                posInSourceSpace.x = UnityEngine.Mathf.Min(UnityEngine.Mathf.Round(posInSourceSpace.x), PixelSize.x - 1);
                // The rounded position is clamped to the last column and row, so the computed
                // index stays inside pixelbuffer.
                posInSourceSpace.y = UnityEngine.Mathf.Min(UnityEngine.Mathf.Round(posInSourceSpace.y), PixelSize.y - 1);

                // 픽셀좌표 1차원 값
                int nPixelSourceIdx = (int)(posInSourceSpace.y * PixelSize.x + posInSourceSpace.x);
                results[i] = pixelbuffer[nPixelSourceIdx];
            }
            else if (pFilterMode == ImageFilterMode.Biliner)
            {
                // Biliner는 상하좌우의 픽셀을 참조
                float xFloor = posInSourceSpace.x - UnityEngine.Mathf.Floor(posInSourceSpace.x);
                // The fractional parts are the blend weights between neighbouring texels.
                float yFloor = posInSourceSpace.y - UnityEngine.Mathf.Floor(posInSourceSpace.y);
                float xCeil = UnityEngine.Mathf.Min(UnityEngine.Mathf.Ceil(posInSourceSpace.x), PixelSize.x - 1);
                float yCeil = UnityEngine.Mathf.Min(UnityEngine.Mathf.Ceil(posInSourceSpace.y), PixelSize.y - 1);

                int left_top = (int)(UnityEngine.Mathf.Floor(posInSourceSpace.y) * PixelSize.x + UnityEngine.Mathf.Floor(posInSourceSpace.x));
                int right_top = (int)(UnityEngine.Mathf.Floor(posInSourceSpace.y) * PixelSize.x + xCeil);
                int left_bot = (int)(yCeil * PixelSize.x + UnityEngine.Mathf.Floor(posInSourceSpace.x));
                int right_bot = (int)(yCeil * PixelSize.x + xCeil);

                // Blends along x on the top and bottom rows, then along y between the two results.
                results[i] = UnityEngine.Color.Lerp(UnityEngine.Color.Lerp(pixelbuffer[left_top], pixelbuffer[right_top], xFloor), UnityEngine.Color.Lerp(pixelbuffer[left_bot], pixelbuffer[right_bot], xFloor), yFloor);
            }
            else if (pFilterMode == ImageFilterMode.Average)
            {
                // Average는 새로운 픽셀의 원본이미지 상의 영역내에 속하는 모든 픽셀값을 참조
                int xStart = (int)UnityEngine.Mathf.Max(UnityEngine.Mathf.Floor(posInSourceSpace.x - ratio.x * 0.5f), 0);
                // The window is ratio wide, centred on the source position and clamped to the
                // image. Shrinking 8 to 4 (ratio 2) at source x=2 covers indices 1 up to 3
                // exclusive, that is texels 1 and 2.
                int xEnd = (int)UnityEngine.Mathf.Min(UnityEngine.Mathf.Ceil(posInSourceSpace.x + ratio.x * 0.5f), PixelSize.x);
                int yStart = (int)UnityEngine.Mathf.Max(UnityEngine.Mathf.Floor(posInSourceSpace.y - ratio.y * 0.5f), 0);
                int yEnd = (int)UnityEngine.Mathf.Min(UnityEngine.Mathf.Ceil(posInSourceSpace.y + ratio.y * 0.5f), PixelSize.y);

                UnityEngine.Vector4 floatColor;
                floatColor = new UnityEngine.Vector4();
                color = new UnityEngine.Color();

                float nTotalPixelCount = 0;
                for (int nYidx = yStart; nYidx < yEnd; ++nYidx)
                {
                    for (int nXidx = xStart; nXidx < xEnd; ++nXidx)
                    {
                        color += pixelbuffer[(int)(nYidx * PixelSize.x + nXidx)];
                        nTotalPixelCount++;
                    }
                }

                // Plain mean of the covered texels; every texel has equal weight, whatever its
                // overlap with the window.
                results[i] = color / nTotalPixelCount;
            }
        }

        result.SetPixels(results);
        // Apply uploads the new pixels; without it the texture would keep showing its initial
        // contents.
        result.Apply();

        return result;
    }

    public static UnityEngine.Sprite GetEmptySprite()
    {
        UnityEngine.Texture2D pEmptyTexture = new UnityEngine.Texture2D(2, 2);
        UnityEngine.Color32[] resetColors = pEmptyTexture.GetPixels32();
        for( int i = 0; i < resetColors.Length; i++)
        {
            // Color converts implicitly to Color32, so every pixel becomes fully transparent
            // black.
            resetColors[i] = UnityEngine.Color.clear;
        }
        pEmptyTexture.SetPixels32(resetColors);
        pEmptyTexture.Apply();

        // The sprite covers the whole 2x2 texture and has a centred pivot.
        return UnityEngine.Sprite.Create(pEmptyTexture, new UnityEngine.Rect(0, 0, pEmptyTexture.width, pEmptyTexture.height), new UnityEngine.Vector2(0.5f, 0.5f));
    }
}
