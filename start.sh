#!/bin/bash
# Starts the stand-in server (stubs/Server) and then the program in the foreground with the proxy settings pointing at it;
# stops the server when the program ends. Makes (once) a local CA and a certificate for every host the code calls.
cd "$(dirname "$0")" || exit 1
export DRAVOTIA_PROXY_PORT=${DRAVOTIA_PROXY_PORT:-18080}
export DRAVOTIA_CLOUD=${DRAVOTIA_CLOUD:-$HOME/.dravotia-cloud}
export DRAVOTIA_SMTP_PORT=${DRAVOTIA_SMTP_PORT:-$((DRAVOTIA_PROXY_PORT + 1))}
# The error report's SMTP server (App.config appSettings) for this run: the stand-in receiver, never the shipped address.
printf '<appSettings>\n  <add key="smtpServer" value="127.0.0.1" />\n  <add key="smtpPort" value="%s" />\n</appSettings>\n' "$DRAVOTIA_SMTP_PORT" > bin/DravoTia.run.config
CERTS=$DRAVOTIA_CLOUD/certs
mkdir -p "$CERTS"
# Hosts named in src plus those the libraries (stand-ins and AWSSDK.S3) reach and the download hosts the stand-ins hand out.
HOSTS=$( { grep -rhoE "https?://[a-zA-Z0-9.-]+" src | sed -E 's#^https?://##'
	printf '%s\n' s3.amazonaws.com '*.s3.amazonaws.com' s3.us-east-1.amazonaws.com '*.s3.us-east-1.amazonaws.com' \
		api.box.com account.box.com app.box.com www.dropbox.com content.dropboxapi.com www.facebook.com up.flickr.com \
		api.photobucket.com photobucket.com api.mixpanel.com lh3.googleusercontent.com \
		api.onedrive.com c1.pcloud.com photos.smugmug.com scontent.cdninstagram.com fastly.4sqi.net i.photobucket.com; } | sort -u)
if [ ! -f "$CERTS/server.pfx" ] || [ "$HOSTS" != "$(cat "$CERTS/hosts.txt" 2>/dev/null)" ]; then
	(
		set -e
		cd "$CERTS"
		if [ ! -f ca.key ]; then
			openssl req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.crt -days 3650 -subj "/CN=DravoTia stand-in CA $(openssl rand -hex 4)" \
				-addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
		fi
		{ echo "subjectAltName=$(echo "$HOSTS" | sed 's/^/DNS:/' | paste -sd,)"; echo "extendedKeyUsage=serverAuth"; echo "basicConstraints=CA:FALSE"; } > server.ext
		openssl req -newkey rsa:2048 -nodes -keyout server.key -out server.csr -subj "/CN=DravoTia stand-in server" 2>/dev/null
		openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -out server.crt -days 825 -extfile server.ext 2>/dev/null
		openssl pkcs12 -export -out server.pfx -inkey server.key -in server.crt -certfile ca.crt -passout pass:dravotia \
			-certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
		echo "$HOSTS" > hosts.txt
	) || { echo "start.sh: could not make the certificates in $CERTS" >&2; exit 1; }
fi
# Mono's store keeps one CA per subject hash; trust this CA unless it is there already.
[ -f "$HOME/.config/.mono/new-certs/Trust/$(openssl x509 -subject_hash -noout -in "$CERTS/ca.crt").0" ] || cert-sync --quiet --user "$CERTS/ca.crt" >/dev/null
DRAVOTIA_SERVER_PFX_PASS=dravotia mono stubs/Server/bin/DravoTiaServer.exe "$CERTS/server.pfx" </dev/null >>"$DRAVOTIA_CLOUD/server.log" 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
for i in $(seq 100); do
	(echo >/dev/tcp/127.0.0.1/$DRAVOTIA_PROXY_PORT) 2>/dev/null && break
	kill -0 $SERVER 2>/dev/null || { echo "start.sh: the stand-in server did not start (see $DRAVOTIA_CLOUD/server.log)" >&2; exit 1; }
	sleep 0.2
done
PROXY=http://127.0.0.1:$DRAVOTIA_PROXY_PORT
MONO_PATH=/usr/lib/mono/4.5 http_proxy=$PROXY https_proxy=$PROXY HTTP_PROXY=$PROXY HTTPS_PROXY=$PROXY no_proxy= NO_PROXY= mono bin/DravoTia.exe "$@"
