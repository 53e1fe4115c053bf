/*
 * Keeps the fakeView image in step with a server copy and caches it as bgl.jpg under the
 * persistent data folder. Start makes sure the cache folder exists and then chooses a path. If the
 * folder is empty, FirstFakeView seeds the cache from the bundled StreamingAssets copy; otherwise
 * UpdateFakeView loads the cached file. Both show the local image first, then download the server
 * image, and when its bytes differ from the cached file's they overwrite the cache and show the
 * new texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System.Linq;
using UnityEngine.UI;

public class ChangeFakeView : MonoBehaviour
{
    public Image fakeView;
    /// <summary>
    /// Last texture loaded or downloaded; each coroutine reassigns it before building a sprite from
    /// it.
    /// </summary>
    Texture2D texture;
    string imgUrl;
    string downTextureFromOfficialServer = "https://images.example/image_branch/app_IOS/bg_l.jpg";
    string downTextureFromTestServer = "https://imagestest.example/image_branch/app_IOS/bg_1.jpg";
    string dirPath = string.Empty;
    string imgPath = string.Empty;
    private void Start()
    {
        #region 更新伪装页面代码

        // Creates the cache folder on first run so the file writes below have a directory.
        dirPath = Application.persistentDataPath + "/FakeViewPictures";
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
            Debug.Log("创建文件夹成功！" + dirPath);
        }
        DirectoryInfo currentDirPath = new DirectoryInfo(dirPath);
        FileSystemInfo[] fileSysArray = currentDirPath.GetFileSystemInfos();
        Debug.Log("fileSysArray:" + fileSysArray.Length);
        // Any entry in the folder, not specifically bgl.jpg, counts as an existing cache.
        if (fileSysArray.Length == 0)
        {
            try
            {
                // Plain path here because FirstFakeView passes imgPath to File.WriteAllBytes.
                imgPath = Application.persistentDataPath + "/FakeViewPictures/bgl.jpg";
                StartCoroutine(FirstFakeView());
            }
            catch
            {
                Debug.Log("协程FirstFakeView内出错！ ");
            }
        }
        else
        {
            imgPath = "file://" + Application.persistentDataPath + "/FakeViewPictures/bgl.jpg";
            Debug.Log("第二次进入游戏，已经有了图片，开启UpdateFakeView协程 传入参数：" + fileSysArray[0].FullName);
            try
            {
                StartCoroutine(UpdateFakeView(fileSysArray[0]));
            }
            catch
            {
                Debug.Log("协程UpdateFakeView内出错！ " + fileSysArray[0].Name);
            }
        }

        #endregion
    }
    /// <summary>
    /// Copies the bundled image into the cache by decoding it and re-encoding it as JPG. It then
    /// loads the cached file back to show it before checking the server.
    /// </summary>
    IEnumerator FirstFakeView()
    {
        using (WWW www = new WWW(Application.streamingAssetsPath + "/bgl.jpg"))
        {
            yield return www;
            if (www.isDone)
            {
                texture = www.texture;
                byte[] bytes = texture.EncodeToJPG();
                File.WriteAllBytes(Application.persistentDataPath+"/FakeViewPictures/bgl.jpg",bytes);
                Debug.Log("将本地伪装页面写入路径");
            }
        }
        using (WWW load = new WWW("file://" + Application.persistentDataPath + "/FakeViewPictures/bgl.jpg"))
        {
            yield return load;
            if (load.isDone)
            {
                texture = load.texture;
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                fakeView.sprite = newSprite;
            }
            Debug.Log("从本地设置伪装页面");

            // Nested inside the load block so that load.bytes, the cached file's bytes, are still
            // at hand for the comparison.
            using (WWW update = new WWW(downTextureFromOfficialServer))
            {   
                yield return update;
                // A failed download leaves the shown image and the cached file as they are.
                if (update.isDone && string.IsNullOrEmpty(update.error))
                {
                    // Compares the raw downloaded bytes with the cached file's bytes, so any byte
                    // difference replaces the cache and the shown sprite.
                    if (!update.bytes.SequenceEqual(load.bytes))
                    {
                        Debug.Log("服务器图片与本地图片不同，更换图片");
                        byte[] bytes = update.texture.EncodeToJPG();
                        File.WriteAllBytes(imgPath, bytes);
                        texture = update.texture;
                        Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                        fakeView.sprite = newSprite;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows the cached image through imgPath, then replaces both the display and the cached
    /// bgl.jpg when the server copy's bytes differ.
    /// </summary>
    IEnumerator UpdateFakeView(FileSystemInfo file)
    {
        Debug.Log("更新绝对路径：" + imgPath);
        using (WWW load = new WWW(imgPath))
        {
            yield return load;
            Debug.Log("加载从服务器更新的伪装页面 加载完成");
            if (load.isDone)
            {
                Debug.Log("本地图片名称：" + load.texture.name+" "+load.bytes);
                texture = load.texture;
                texture.name = "naaaa";
                Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                newSprite.name = "bbbb";
                fakeView.sprite = newSprite;
            }

            using (WWW update = new WWW(downTextureFromOfficialServer))
            {
                yield return update;
                // A failed download leaves the shown image and the cached file as they are.
                if (update.isDone && string.IsNullOrEmpty(update.error))
                {
                    if (!update.bytes.SequenceEqual(load.bytes))
                    {
                        Debug.Log("服务器图片与本地图片不同，更换图片");
                        byte[] bytes =update.texture.EncodeToJPG();
                        File.WriteAllBytes(Application.persistentDataPath + "/FakeViewPictures/bgl.jpg", bytes);
                        texture = update.texture;
                        Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                        fakeView.sprite = newSprite;
                    }
                    else
                    {
                        Debug.Log("与服务器图片相同");
                    }
                }
            }
        }
    }
}
