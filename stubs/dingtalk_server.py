"""Stand-in for DingTalk's API server. Args: PORT APPKEY APPSECRET OUTPUT (notices sent, in JSON lines)"""
import http.server, json, secrets, sys, urllib.parse

port, appkey, appsecret, output = sys.argv[1:]
tokens = set()


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        url = urllib.parse.urlsplit(self.path)
        body = json.loads(self.rfile.read(int(self.headers['Content-Length'])))
        answer = {'errcode': 0}
        if url.path == '/gettoken' and [body['appkey'], body['appsecret']] == [appkey, appsecret]:
            tokens.add(token := secrets.token_hex(16))
            answer['access_token'] = token
        elif url.path != '/topapi/message/corpconversation/asyncsend_v2' or url.query.removeprefix('access_token=') not in tokens:
            answer = {'errcode': 1, 'errmsg': 'bad key or token'}
        elif not body['userid_list']:
            answer = {'errcode': 2, 'errmsg': 'no userid_list'}
        else:
            with open(output, 'a', encoding='utf-8') as file:
                file.write(json.dumps(body, ensure_ascii=False) + '\n')
        self.send_response(200)
        self.end_headers()
        self.wfile.write(json.dumps(answer).encode())


http.server.HTTPServer(('127.0.0.1', int(port)), Handler).serve_forever()
