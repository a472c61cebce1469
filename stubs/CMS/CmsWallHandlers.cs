// Stand-in for the CMS server, part 2: the video-wall requests. The walls' screens (set Screen) and their alarm span,
// and what the server keeps of each decoder it forwards commands to (the request's destination is the decoder's
// device id): per decode channel what it plays (set DecodeChannel), the split of each output (set Binding) and the
// VGA layout of each output (set Layout). Decoder commands carry their values as child elements of <parameters>,
// layout changes as attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TORTAVIA.NetView.Proxy.DllImport
{
    public static partial class CmsServer
    {
        /// <summary>A value of the request's first node: its attribute, else the text of its child element of that name.</summary>
        static string Param(CmsRequest rq, string name)
        {
            if (rq.Has(name) || rq.Nodes.Count == 0)
            {
                return rq[name];
            }
            XmlElement e = rq.Nodes[0][name];
            return e == null ? "" : e.InnerText.Trim();
        }

        /// <summary>The decoder the request is addressed to.</summary>
        static Rec Decoder(CmsRequest rq)
        {
            Rec d = Get("Device", rq.Destination);
            if (d.Get("device_kind") != "3")
            {
                throw new CmsError(Unsupported);
            }
            return d;
        }

        static Rec Channel(Rec decoder, string channel)
        {
            return Set("DecodeChannel").FirstOrDefault(c => c.Get("decoder_id") == decoder.Get("device_id") && c.Get("channel") == channel);
        }

        static Rec Output(string set, Rec decoder, string output)
        {
            return Set(set).FirstOrDefault(b => b.Get("decoder_id") == decoder.Get("device_id") && b.Get("output") == output);
        }

        static int Number(string value)
        {
            int n;
            if (!int.TryParse(value, out n) || n < 1)
            {
                throw new CmsError(BadRequest);
            }
            return n;
        }

        static void WallHandlers()
        {
            #region Screens of a wall
            // 55643 屏查询: one row per screen, each with the wall's rows and columns.
            On("55643", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec wall = Get("Device", rq["device_id"]);
                rp.Rows("IE_SCREENWALL_RECT_QUERY_RES", new string[] { "row", "col", "x1", "y1", "x2", "y2", "is_alarmrect", "output_num", "decoder_id", "nos" },
                    Set("Screen").Where(s => s.Get("device_id") == wall.Get("device_id"))
                        .Select(s => new Rec(s) { { "row", wall.Get("row") }, { "col", wall.Get("col") } }));
            });

            // 55641 屏保存: the wall's screens are replaced by the SCREENWALL_RECT children.
            On("55641", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec wall = Get("Device", rq["device_id"]);
                wall["row"] = rq["x"];
                wall["col"] = rq["y"];
                Set("Screen").RemoveAll(s => s.Get("device_id") == wall.Get("device_id"));
                foreach (XmlElement e in rq.Nodes[0].GetElementsByTagName("SCREENWALL_RECT"))
                {
                    Rec s = Rec.Of(e);
                    s["device_id"] = wall.Get("device_id");
                    ApplyDefaults("Screen", s);
                    Set("Screen").Add(s);
                }
            });

            On("55653", (rq, rp) => rp.Add("IE_SCREENWALL_ALARM_SPAN_QUERY_RES", new string[] { "time_span" }, Get("Device", rq["device_id"]).Get("time_span")));
            On("55651", (rq, rp) => Get("Device", rq["device_id"])["time_span"] = rq["time_span"]);
            #endregion

            #region Decoders
            // 解码状态: what the channel plays; a channel that never played has no parameters (vacant).
            On("GetDecodeState", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec decoder = Decoder(rq);
                rp.Add("OnWallType", new string[] { "value" }, decoder.Get("on_wall_type"));
                Rec c = Channel(decoder, Param(rq, "channel"));
                if (c == null)
                {
                    return;
                }
                rp.Rows("parameters", new string[] { "decType", "decState", "sound" }, new Rec[] { c });
                if (c.Get("decType") == "1")
                {
                    rp.Rows("filereplay", new string[] { "filename", "fileSize", "percent", "speed", "state", "puId", "CameraID=cameraId", "puIp", "puPort", "cameraPort=videoed" }, new Rec[] { c });
                }
                else
                {
                    rp.Rows("realplay", new string[] { "puId", "channel=videoed", "puIp", "puPort" }, new Rec[] { c });
                }
            });

            // 解码配置: the channel starts playing the camera (decType 0) or the camera's file (decType 1).
            On("SetDecodeConfig", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec decoder = Decoder(rq);
                string channel = Param(rq, "channel");
                Number(channel);
                Rec camera = Get("Device", Param(rq, "cameraId"));
                if (camera.Get("device_kind") != "4")
                {
                    throw new CmsError(NotFound);
                }
                Rec c = Channel(decoder, channel);
                if (c == null)
                {
                    c = new Rec();
                    Set("DecodeChannel").Add(c);
                }
                c.Clear();
                foreach (string field in new string[] { "channel", "puId", "videoed", "puIp", "puPort", "cameraId", "filename", "fileSize" })
                {
                    c[field] = Param(rq, field);
                }
                if (c.Get("puIp") == "")
                {
                    // a central client sends no encoder address: the server knows it from the encoder
                    Rec pu = Get("Device", c.Get("puId"));
                    c["puIp"] = pu.Get("ip_address");
                    c["puPort"] = pu.Get("listen_port");
                }
                c["decoder_id"] = decoder.Get("device_id");
                c["decType"] = Param(rq, "decType") == "1" ? "1" : "0";
                c["decState"] = "0";
                c["sound"] = "0";
                c["percent"] = "0";
                c["speed"] = "0";
                c["state"] = "0";
            });

            // 解码控制: PLAY, STOP, PAUSE (a file only), RESTART, SEEK, SPEED, PLAYSOUND, STOPSOUND on a channel that has played.
            On("decodeControl", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec c = Channel(Decoder(rq), Param(rq, "channel"));
                if (c == null)
                {
                    throw new CmsError(NotFound);
                }
                string param = Param(rq, "param");
                switch (Param(rq, "cmd"))
                {
                    case "PLAY":
                    case "RESTART":
                        c["decState"] = "0";
                        c["state"] = "0";
                        break;
                    case "STOP":
                        c["decState"] = "-1";
                        c["state"] = "2";
                        break;
                    case "PAUSE":
                        if (c.Get("decType") != "1")
                        {
                            throw new CmsError(Unsupported);
                        }
                        c["state"] = "1";
                        break;
                    case "SEEK":
                        int percent;
                        if (c.Get("decType") != "1" || !int.TryParse(param, out percent) || percent < 0 || percent > 100)
                        {
                            throw new CmsError(BadRequest);
                        }
                        c["percent"] = percent.ToString();
                        break;
                    case "SPEED":
                        int speed;
                        if (c.Get("decType") != "1" || !int.TryParse(param, out speed))
                        {
                            throw new CmsError(BadRequest);
                        }
                        c["speed"] = speed.ToString();
                        rp.Add("Speed", new string[] { "Value" }, c.Get("speed"));
                        break;
                    case "PLAYSOUND":
                        c["sound"] = "1";
                        break;
                    case "STOPSOUND":
                        c["sound"] = "0";
                        break;
                    default:
                        throw new CmsError(Unsupported);
                }
            });

            // 多画面: the output shows the listed decode channels, each within the decoder's channels.
            On("BindPuChannels", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec decoder = Decoder(rq);
                string output = Param(rq, "OutputChannel");
                Number(output);
                List<string> channels = new List<string>();
                foreach (XmlElement e in rq.Nodes[0].GetElementsByTagName("Channel"))
                {
                    channels.Add(Number(e.InnerText.Trim()).ToString());
                }
                if (channels.Count < 2)
                {
                    throw new CmsError(BadRequest);
                }
                Rec b = Output("Binding", decoder, output);
                if (b == null)
                {
                    b = new Rec { { "decoder_id", decoder.Get("device_id") }, { "output", output } };
                    Set("Binding").Add(b);
                }
                b["channels"] = string.Join(",", channels.ToArray());
            });

            On("UnBindPuChannel", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec decoder = Decoder(rq);
                string output = Param(rq, "OutputChannel");
                Rec b = Output("Binding", decoder, output);
                if (b != null)
                {
                    Set("Binding").Remove(b);
                }
                // a channel of a split: the request of the split's own output that follows ends it
                else if (!Set("Binding").Any(s => s.Get("decoder_id") == decoder.Get("device_id") && s.Get("channels").Split(',').Contains(output)))
                {
                    throw new CmsError(NotFound);
                }
            });

            // VGA 布局: a layout on an output, or with action escape the output leaves its layout.
            On("LayoutChange", delegate (CmsRequest rq, CmsReply rp)
            {
                Rec decoder = Decoder(rq);
                string output = Param(rq, "channel");
                Rec layout = Output("Layout", decoder, output);
                if (Param(rq, "action") == "escape")
                {
                    if (layout == null)
                    {
                        throw new CmsError(NotFound);
                    }
                    Set("Layout").Remove(layout);
                    return;
                }
                if (output == "" || Param(rq, "layoutid") == "")
                {
                    throw new CmsError(BadRequest);
                }
                if (layout == null)
                {
                    layout = new Rec { { "decoder_id", decoder.Get("device_id") }, { "output", output } };
                    Set("Layout").Add(layout);
                }
                layout["layoutid"] = Param(rq, "layoutid");
                layout["sub_unit_count"] = Param(rq, "SubUnitCount");
                layout["description"] = Param(rq, "LayoutDescription");
            });
            #endregion
        }
    }
}
