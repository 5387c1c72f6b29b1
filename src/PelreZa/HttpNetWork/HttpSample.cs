/*
 * Drives a manual HTTP test screen. Four parallel arrays share one Index and hold each test's URL,
 * method, headers and body parameters. Start fills the arrays, shows help and initialises the
 * networking layer. Update moves Index with the arrow keys, wrapping at both ends, and sends the
 * selected test when an enter-like key is pressed. Replies come back through the callback given to
 * HttpRequest, which writes the code, header and content into RecvText.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelreZa.HttpNetWork
{
    public class HttpSample : MonoBehaviour 
    {
        public Text HelpMsgText;
        public Text RecvText;
        
        /// <summary>
        /// Position in the test arrays; it starts at 0 and stays within 0..TestUrl.Length-1 because
        /// Update only changes it by modular steps.
        /// </summary>
        private int Index;

        /// <summary>
        /// Entry i of each of these four arrays belongs to the same test, so all four must keep the
        /// same length and order.
        /// </summary>
        private string[] TestUrl;
        private int[] TestFunc;
        private Dictionary<string,string>[] TestHeadParam;
        private Dictionary<string,HttpParam>[] TestParam;

        private void InitTestInformation()
        {
            TestUrl = new string[]
            {
                "www.baidu.com",
                "https://game-test.studio.example/game/login",
                "http://192.168.1.62:80/game/login",
                "https://www.alipay.com/",
                "http://192.168.1.224:8080/",
                "https://www.example.com/",
            };

            TestFunc = new int[]
            {
                (int)HttpRequest.Function.GET,
                (int)HttpRequest.Function.POST,
                (int)HttpRequest.Function.POST,
                (int)HttpRequest.Function.GET,
                (int)HttpRequest.Function.GET,
                (int)HttpRequest.Function.GET,
            };

            // Only the two POST tests get header and parameter dictionaries; the GET entries stay
            // null and are handed to HttpRequest as they are.
            TestHeadParam = new Dictionary<string, string>[]
            {
                null,
                new Dictionary<string, string>(),
                new Dictionary<string, string>(),
                null,
                null,
                null,
            };
            TestParam = new Dictionary<string, HttpParam>[]
            {
                null,
                new Dictionary<string, HttpParam>(),
                new Dictionary<string, HttpParam>(),
                null,
                null,
                null,
            };
            // These indices must match the POST entries in TestFunc; reordering TestUrl means
            // moving these lines too.
            TestHeadParam[1]["Content-Type"] = "application/json";
            TestHeadParam[2]["Content-Type"] = "application/json";

            TestParam[1]["username"] = new HttpParam("AA:BB:CC:DD:EE:FF");
            TestParam[1]["game"] = new HttpParam("MHTS");
            TestParam[1]["type"] = new HttpParam("NM");

            TestParam[2]["username"] = new HttpParam("AA:BB:CC:DD:EE:FF");
            TestParam[2]["game"] = new HttpParam("MHTS");
            TestParam[2]["type"] = new HttpParam("NM");
        }
        
        void Start()
        {
            // The test data must exist before InitHelpMsg runs, because it reads TestUrl[Index].
            InitTestInformation();
            InitHelpMsg();
            HttpNetWorkInitailizer.Init();
        }

        private void TestNetwork(string url, int FuncType, Dictionary<string, string> headParam, Dictionary<string, HttpParam> Param)
        {
            // The callback rebuilds RecvText from the code, header and body of request.Response,
            // replacing the "Loading..." text set below.
            HttpRequest httpRequest = new HttpRequest(url, FuncType, (HttpRequest request) =>
            {
                if (RecvText != null)
                {
                    RecvText.text = "Code:" + request.Response.ResponseCode + "\n";
                    RecvText.text += request.Response.Head + "\n";
                    RecvText.text += request.Response.Content;
                }
            }, false);
            // Both are assigned before DoProcess so the request is complete when it starts.
            httpRequest.Head = headParam;
            httpRequest.Param = Param;

            // The reply comes on a later frame, from the dispatcher's Update, so "Loading..." shows
            // until then.
            httpRequest.DoProcess();

            if (RecvText != null)
            {
                RecvText.text = "Loading...";
            }
        }

        private void InitHelpMsg()
        {
            if (HelpMsgText != null)
            {
                HelpMsgText.text = "Help Msg:";
                HelpMsgText.text += "\nPress left or right to switch test url and function.\nPress enter to send request.";
                // No newline comes before this text, so the URL follows the prompt sentence
                // directly.
                HelpMsgText.text += "current url:" + TestUrl[Index] + "\n";
            }
        }

        private bool IsEnterDown()
        {
            return Input.GetKeyDown(KeyCode.Joystick1Button0) ||
                   Input.GetKeyDown(KeyCode.Joystick1Button1) ||
                   Input.GetKeyDown(KeyCode.KeypadEnter) ||
                   Input.GetKeyDown((KeyCode)10) ||
                   Input.GetKeyDown(KeyCode.Return) ||
                   Input.GetKeyDown((KeyCode)23) ||
                   Input.GetKeyDown((KeyCode)66) ||
                   Input.GetKeyDown((KeyCode)11) ||
                   Input.GetKeyDown(KeyCode.Joystick2Button0);
        }
        // Update is called once per frame
        void Update()
        {
            // Destroy takes effect at the end of the frame, so the rest of this Update still runs
            // this frame.
            if (Input.GetKeyDown(KeyCode.Escape))
			{
				Destroy(gameObject);
				Application.Quit();
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                // Adding Length before subtracting keeps the value non-negative: with 6 URLs,
                // Index 0 becomes (0 + 6 - 1) % 6 = 5.
                Index = (Index + TestUrl.Length - 1) % TestUrl.Length;
                InitHelpMsg();
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                // Wraps forward: with 6 URLs, Index 5 becomes (5 + 1) % 6 = 0.
                Index = (Index + 1) % TestUrl.Length;
                InitHelpMsg();
            }
            else if (IsEnterDown())
            {
                // Uses the same Index for all four arrays, so it sends the test whose URL the help
                // text last showed.
                TestNetwork(TestUrl[Index], TestFunc[Index], TestHeadParam[Index], TestParam[Index]);
            }
        }
    }
}
